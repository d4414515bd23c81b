/*
 * Holds values of any type under string keys for the life of the component, and empties them when
 * it is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SolsaVex
{
public class DataStrage : SystemBehaviour
{
	private Dictionary<string, object> dataList = new Dictionary<string, object>();

	public void OnDestroy()
	{
		Clear();
	}

	public void RemoveKey(string key)
	{
		dataList.Remove(key);
	}

	public void Clear()
	{
		dataList.Clear();
	}

	public void SetParam<T>(string key, T value)
	{
		dataList[key] = value;
	}

	public bool GetParamBool(string key)
	{
		return GetParam<bool>(key, false);
	}

	public int GetParamInt(string key)
	{
		return GetParam<int>(key, 0);
	}

	public float GetParamFloat(string key)
	{
		return GetParam<float>(key, 0.0f);
	}

	public string GetParamString(string key)
	{
		return GetParam<string>(key, string.Empty);
	}

	public UnityEngine.Object GetParamObject(string key)
	{
		return GetParam<UnityEngine.Object>(key, null);
	}

	public T GetParam<T>(string key, T def)
	{
		// A missing key yields def, but a value stored as another type throws InvalidCastException
		// on unboxing, e.g. an int set and then read with GetParamFloat.
		return dataList.ContainsKey(key) ? (T)dataList[key] : def;
	}
}

}
