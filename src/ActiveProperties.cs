/*
 * Reads typed values by property name from two lists of PropertyStore.Property and always searches
 * the common list before the per-instance list. Every getter goes through GetProperty and returns
 * a fixed default (null, 0, 0f, 0.0 or false) when the name is null or not found. Values that are
 * found are converted from their stored string with System.Convert, so a value that is present but
 * does not parse makes the getter throw instead of falling back to the default.
 */
using System;
using System.Collections.Generic;

public class ActiveProperties
{
	/// <summary>
	/// Can be set from outside but only read inside this class, and only through GetProperty.
	/// </summary>
	public List<PropertyStore.Property> PropertyList
	{
		private get;
		set;
	}

	public List<PropertyStore.Property> CommonPropertyList
	{
		private get;
		set;
	}

	public string GetString(string propertyName)
	{
		PropertyStore.Property property = GetProperty (propertyName);

		if (property == null) 
		{
			return null;
		}

		return property.m_value;
	}

	public int GetInt(string propertyName)
	{
		PropertyStore.Property property = GetProperty (propertyName);
		
		if (property == null) 
		{
			return 0;
		}
		
		// A missing property gives 0, but a stored value like "abc" throws a FormatException here.
		return Convert.ToInt32 (property.m_value);
	}

	public float GetFloat(string propertyName)
	{
		PropertyStore.Property property = GetProperty (propertyName);
		
		if (property == null) 
		{
			return 0f;
		}
		
		return Convert.ToSingle (property.m_value);
	}

	public double GetDouble(string propertyName)
	{
		PropertyStore.Property property = GetProperty (propertyName);

		if (property == null) 
		{
			return 0.0;
		}
		
		return Convert.ToDouble (property.m_value);
	}

	public long GetLong(string propertyName)
	{
		PropertyStore.Property property = GetProperty (propertyName);
		
		if (property == null) 
		{
			return 0;
		}
		
		return Convert.ToInt64 (property.m_value);
	}

	public bool GetBool(string propertyName)
	{
		PropertyStore.Property property = GetProperty (propertyName);

		if (property == null) 
		{
			return false;
		}

		// Convert.ToBoolean on a string accepts only "True" or "False" in any letter case, so "1"
		// or "yes" throws.
		return Convert.ToBoolean (property.m_value);
	}

	public bool DoesPropertyExist(string propertyName)
	{
		PropertyStore.Property property = GetProperty (propertyName);

		if (property == null) 
		{
			return false;
		}

		return true;
	}

	private PropertyStore.Property GetProperty(string propertyName)
	{
		if (propertyName == null)
		{
			return null;
		}

		PropertyStore.Property property = null;

		// Searching the common list first means a name in both lists resolves to the common entry,
		// and the per-instance entry is ignored.
		if (CommonPropertyList != null)
		{
			property = PropertyStore.FindProperty (CommonPropertyList, propertyName);
		}

		if (property == null && PropertyList != null) 
		{
			property = PropertyStore.FindProperty (PropertyList, propertyName); 
		}

		return property;
	}
}
