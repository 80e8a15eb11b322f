/*
 * Keeps a string-to-pair-list map as two index-aligned lists that Unity serializes, plus a lookup
 * dictionary built lazily from them on the first read of lud. Add and Remove change the lists and
 * the lookup together so both stay in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializedDictionary3
{
	[SerializeField] private List<string> keys = new List<string>();
	[SerializeField] private List<ListOfStringPair> values = new List<ListOfStringPair>();
	
	private Dictionary<string, ListOfStringPair> _lud;
	
	public Dictionary<string, ListOfStringPair> lud
	{
		 get
		{
			if (_lud == null)
			{
				startLud();
			}
			
			return _lud;
		}
	}
	
	public void Remove(string key)
	{
		int ind = keys.IndexOf(key);
		if (ind > -1)
		{
			keys.RemoveAt(ind);
			values.RemoveAt(ind);
			lud.Remove(key);
		}	
	}
	
	public void Add(string key, List<StringPair> value)
	{
		int ind = keys.IndexOf(key);
		if (ind == -1)
		{
			keys.Add(key);
			ListOfStringPair stringPairs = new ListOfStringPair(value);
			values.Add(stringPairs);
			lud[key] = stringPairs;
		}
		else
		{
			// When the key already exists, its stored list is replaced instead of a new entry
			// being appended, so keys and values keep one slot per key.
			values[ind].list = value;
			lud[key].list = value;
		}

	}
	
	public bool TryGetValue(string key, out List<StringPair> returned)
	{
		ListOfStringPair listOfPair;
		bool ortn = lud.TryGetValue(key, out listOfPair);
		if (listOfPair != null)
			returned = listOfPair.list;
		else
			returned = null;
		return ortn;

	}
	
	public void startLud()
	{
		_lud = new Dictionary<string, ListOfStringPair>();
		var i = keys.Count;
		// Walks keys from last to first. If an Add throws, such as on a duplicate key or fewer
		// values than keys, filling stops and the lookup keeps only what was added so far.
		while (i-->0)
		{
			try
			{
				lud.Add(keys[i], values[i]);
			}
			catch
			{
				return;
			}
		}
	}
}

[Serializable]
public class ListOfStrings
{
	public List<string> list = new List<string>();
	public ListOfStrings(List<string> list)
	{
		this.list = list;
	}
}

[Serializable]
public class ListOfStringPair
{
	public List<StringPair> list = new List<StringPair>();
	public ListOfStringPair(List<StringPair> list)
	{
		this.list = list;
	}
}

[Serializable]
public class StringPair
{
	public string one = default(string);
	public string two= default(string);
	public StringPair(string one, string two)
	{
		this.one = one; this.two = two;
	}
}
