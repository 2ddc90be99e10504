using System.Collections.Generic;

/// <summary>
/// The abilities the player runs with, each with its value summed over what gives it (the
/// character, the chao, the items and badges chosen), in the order they were first given.
/// </summary>
public class PlayerModifiedData
{
	public class AbilityData
	{
		private int m_id;
		private float m_value;

		public AbilityData(int id, float value)
		{
			m_id = id;
			m_value = value;
		}

		public int GetId()
		{
			return m_id;
		}

		public float GetValue()
		{
			return m_value;
		}

		public void AddValue(float value)
		{
			m_value += value;
		}
	}

	private List<AbilityData> m_abilities = new List<AbilityData>();

	/// <summary>
	/// Adds the value to the ability's, which starts at 0.
	/// </summary>
	public void AddAbility(int id, float value)
	{
		AbilityData ability = m_abilities.Find(data => data.GetId() == id);
		if (ability == null)
		{
			m_abilities.Add(new AbilityData(id, value));
		}
		else
		{
			ability.AddValue(value);
		}
	}

	public int GetAbilityCount()
	{
		return m_abilities.Count;
	}

	public AbilityData GetAbilityDataByIndex(int index)
	{
		return m_abilities[index];
	}
}
