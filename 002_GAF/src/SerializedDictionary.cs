/*
 * Dictionary that Unity can serialize, stored as parallel key and value lists where index i of one
 * pairs with index i of the other. A plain Dictionary is rebuilt from the lists on first access
 * through lud and serves every lookup; Add, Remove and RemoveFromValue update both.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SerializedDictionary<T1, T2> {

    private Dictionary<T1, T2> _lud;
    [UnityEngine.SerializeField]
    List<T1> keys = new List<T1>();
    [UnityEngine.SerializeField]
    List<T2> values = new List<T2>();

    public Dictionary<T1, T2> lud
    {
        get
        {
            if (_lud == null) startLud();
            return _lud;
        }
    }

    public T2 this[T1 key]{
        get
        {
            return lud[key];

        }
        // Writes go only to the lookup; the serialized lists change only through Add, Remove,
        // RemoveFromValue and Clear.
        set
        {
            lud[key] = value;

        }
    



    }

    public void Remove(T1 key)
    {
        int keyIndex = keys.IndexOf(key);
        if (keyIndex > -1)
        {
            keys.RemoveAt(keyIndex);
            values.RemoveAt(keyIndex);

            lud.Remove(key);
        }

    }

    public void RemoveFromValue(T2 value)
    {
        int valueIndex = values.IndexOf(value);
        while(valueIndex > -1)
        {
            T1 key = keys[valueIndex];
            keys.RemoveAt(valueIndex);
            values.RemoveAt(valueIndex);

            lud.Remove(key);
            valueIndex = values.IndexOf(value);
        }
    }

    public void Add(T1 key, T2 value)
    {
        int keyIndex = keys.IndexOf(key);
        if (keyIndex == -1)
        {
            keys.Add(key);
            values.Add(value);
        }
        else
        {
            // An existing key keeps its index and just gets the new value, so the lists stay
            // paired.
            values[keyIndex] = value;
        }

        lud[key] = value;

    }

    public bool TryGetValue(T1 key, out T2 returned)
    {
        return lud.TryGetValue(key, out returned);
    }


    //this should work with no overlapping but maybe two would overlap
    public void startLud()
    {
        _lud = new Dictionary<T1, T2>();
        int c = keys.Count;
        // Walks indices from last to first: with 3 keys, 2, then 1, then 0.
        while (c-- > 0)
        {
            try
            {
                lud.Add(keys[c], values[c]);
            }
            catch
            {//something broke
                // A duplicate key makes Add throw; the rebuild stops there, keeping only the
                // entries added so far.
                return;
            }
        }
    }

    internal void Clear()
    {
        keys.Clear();
        values.Clear();
        // Nulling the lookup makes the next lud access rebuild it from the emptied lists.
        _lud = null;
    }
    internal bool ContainsKey(T1 key)
    {
        return lud.ContainsKey(key);
    }
}
