/*
 * Logs a PlayFab error's message, then each string in each ErrorDetails list. When ErrorDetails is
 * null, only the message is logged.
 */
using UnityEngine;
using System.Collections.Generic;
using PlayFab;

public class PlayFabErrorHandler
{
	public static void HandlePlayFabError(PlayFabError error)
	{
		Debug.Log(error.ErrorMessage);
		if (error.ErrorDetails == null)
			return;
		foreach (KeyValuePair<string, List<string>> errorDetail in error.ErrorDetails)
		{
			foreach (string value in errorDetail.Value)
			{
				Debug.Log(value);
			}
		}
	}
}
