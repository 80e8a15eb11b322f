/*
 * Interfaces for results that report a status and their callbacks.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result
	{
		Status getStatus();
	}
	
	public interface ResultCallback<R> where R : Result
	{
		void onResult(R arg_Result_1);
	}
}
