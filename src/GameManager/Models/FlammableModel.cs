/*
 * Serializable record of one flammable object type: id, name, scale, price, life, mass (0 to 100
 * in the inspector) and fuel, all exposed as plain get/set properties. Only the Scale getter does
 * more: it logs an error when the value is not strictly between NONE and SCALE_LAST_VALUE, yet
 * still returns it.
 */
using UnityEngine;
using System;

[Serializable]
public class FlammableModel {
	[SerializeField]
	private int m_id;
	public int Id {
		get { return m_id; }
		set { m_id = value; }
	}

	[SerializeField]
	private string m_name;
	public string Name {
		get { return m_name; }
		set { m_name = value; }
	}

	[SerializeField]
	private WorldScales m_scale;
	public WorldScales Scale {
		get { if(m_scale <= WorldScales.NONE || m_scale >= WorldScales.SCALE_LAST_VALUE) Debug.LogError("Some objects don't have a scale!"); return m_scale; }
		set { m_scale = value; }
	}

	[SerializeField]
	private int m_price;
	public int Price {
		get { return m_price; }
		set { m_price = value; }
	}

	[SerializeField]
	private int m_life;
	public int Life {
		get { return m_life; }
		set { m_life = value; }
	}

	[SerializeField]
	[Range(0, 100)]
	private float m_mass;
	public float Mass {
		get { return m_mass; }
		set { m_mass = value; }
	}

	/// <summary>
	/// Exposed as Fuel; defaults to 10000.
	/// </summary>
	[SerializeField]
	private int m_fullFuel = 10000;
	public int Fuel {
		get { return m_fullFuel; }
		set { m_fullFuel = value; }
	}
}
