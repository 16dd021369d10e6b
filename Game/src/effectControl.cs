/*
 * Spawns visual effects at given positions. Most effects create a new copy of a prefab each time,
 * but the harvest effect reuses a fixed ring of pre-made dust and mandrake objects. Start builds
 * that EffectPool. Fx_Mandrake then advances the ring, places both objects, sets the mandrake
 * sprite from the atlas cache filled during asset bundle loading, and sends the "harvest" event.
 * Several effects start their animation by sending a PlayMaker event to the new object.
 */
using OwlDataAssetComponent;
using System.Collections.Generic;
using UnityEngine;

public class effectControl : MonoBehaviour
{
	public GameObject Fx_IconCoin;

	public GameObject Fx_IconStar;

	public GameObject Fx_mandrake_get;

	public GameObject Fx_SprinklerRain;

	public GameObject Fx_WaterCan;

	public GameObject Fx_HarvestDust;

	public GameObject Fx_GachaWait;

	public GameObject Fx_OpenNewPotObj;

	private GameObject _fx_mandrake;

	private EffectPool m_EffectPool;

	private void Start()
	{
		m_EffectPool = new EffectPool();
		if (m_EffectPool != null)
		{
			m_EffectPool.Load(Fx_HarvestDust, Fx_mandrake_get);
		}
	}

	/// <summary>
	/// a_type 0 spawns a coin and 1 spawns a star; any other value spawns nothing.
	/// </summary>
	public void Fx_Money(Vector3 gen_pos, int a_type)
	{
		if (a_type == 0)
		{
			Object.Instantiate(Fx_IconCoin, gen_pos, Quaternion.identity);
		}
		else if (a_type == 1)
		{
			Object.Instantiate(Fx_IconStar, gen_pos, Quaternion.identity);
		}
	}

	public void Fx_Dust(Vector3 gen_pos)
	{
		Object.Instantiate(Fx_HarvestDust, gen_pos, Quaternion.identity);
	}

	public void Fx_Mandrake(Transform pos_vector, string mand_group, string sprite_name)
	{
		// Prepare must come before the two getters so that both lists read the same slot.
		m_EffectPool.Prepare();
		// The effect sits 200 units toward negative z from the target's position.
		Vector3 position = pos_vector.position + new Vector3(0f, 0f, -200f);
		GameObject obj_Dust = m_EffectPool.GetObject_Dust();
		GameObject obj_Mandrake = m_EffectPool.GetObject_Mandrake();
		if (obj_Dust == null)
		{
			Debug.Log("obj_Dust is null");
		}
		obj_Dust.transform.position = position;
		obj_Dust.SetActive(value: true);
		Debug.Log("Fx_Mandrake : mad_group(" + mand_group + "), sprite_name(" + sprite_name + ")");
		if (obj_Mandrake != null)
		{
			obj_Mandrake.SetActive(value: true);
			// X and y scale are reset to zero each time a slot is reused, so the scale left from
			// its last run does not carry over into this one.
			obj_Mandrake.transform.localScale = new Vector3(0f, 0f, 1f);
			obj_Mandrake.transform.position = position;
			// The Dictionary indexer throws KeyNotFoundException if no atlas is cached for
			// mand_group.
			obj_Mandrake.GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_mand_fx_col[mand_group], sprite_name);
			obj_Mandrake.GetComponent<PlayMakerFSM>().Fsm.Event("harvest");
		}
		else
		{
			Debug.Log("Nani suru?");
		}
	}

	public void Fx_Rain()
	{
		Object.Instantiate(Fx_SprinklerRain, new Vector3(0f, 500f, -80f), Quaternion.identity);
	}

	public void Fx_WaterCanUse(Transform pos_vector, float pos_up)
	{
		Vector3 position = pos_vector.position;
		// The can appears 20 units above the target, pulled pos_up units toward negative z.
		position.y += 20f;
		position.z -= pos_up;
		GameObject waterCan = Object.Instantiate(Fx_WaterCan, position, Quaternion.identity);
		waterCan.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	public void Fx_GachaWaitShow(string type, GameObject a_target, List<string> a_arg, string a_msg)
	{
		Debug.Log("Fx_GachaWaitShow");
		// Spawned at a fixed point, (2000, 2000, -30), and handed all the arguments to show.
		GameObject gachaWait = Object.Instantiate(Fx_GachaWait, new Vector3(2000f, 2000f, -30f), Quaternion.identity);
		gachaWait.GetComponent<fx_gacha_wait>().ShowFxGacha(type, a_target, a_arg, a_msg);
	}

	public void Fx_OpenNewPot()
	{
		GameObject newPot = Object.Instantiate(Fx_OpenNewPotObj, new Vector3(0f, 0f, 0f), Quaternion.identity);
		newPot.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	/// <summary>
	/// Two parallel lists, one of dust objects and one of mandrake objects, reused round-robin.
	/// This gives at most 16 harvest effects at once; the 17th call reuses the slot of the 1st.
	/// </summary>
	private class EffectPool
	{
		private const int MAX_EFFECT = 16;

		private int m_Counter;

		private List<GameObject> m_list_effect_Dust = new List<GameObject>();

		private List<GameObject> m_list_effect_Mandrake = new List<GameObject>();

		public void Load(GameObject m_arg_prefab_Dust, GameObject m_arg_prefab_Madrake)
		{
			Debug.Log("MAX_EFFECT : " + MAX_EFFECT);
			for (int i = 0; i < MAX_EFFECT; i++)
			{
				GameObject dust = Object.Instantiate(m_arg_prefab_Dust, Vector3.zero, Quaternion.identity);
				GameObject mandrake = Object.Instantiate(m_arg_prefab_Madrake, Vector3.zero, Quaternion.identity);
				if (dust != null)
				{
					m_list_effect_Dust.Add(dust);
				}
				m_list_effect_Mandrake.Add(mandrake);
			}
			Debug.Log("@@ m_list_effect_Dust.Count : " + m_list_effect_Dust.Count);
		}

		/// <summary>
		/// m_Counter starts at 0, so the first call uses slot 1. The order is 1, 2, …, 15, then 16
		/// wraps to 0, then 1 again.
		/// </summary>
		public void Prepare()
		{
			m_Counter++;
			if (m_Counter >= MAX_EFFECT)
			{
				m_Counter = 0;
			}
		}

		/// <summary>
		/// The loop only logs slots that are null; the slot at m_Counter is returned either way.
		/// </summary>
		public GameObject GetObject_Dust()
		{
			Debug.Log("@@ GetObject_Dust m_list_effect_Dust.Count : " + m_list_effect_Dust.Count);
			for (int i = 0; i < m_list_effect_Dust.Count; i++)
			{
				if (m_list_effect_Dust[i] == null)
				{
					Debug.Log("@@ m_list_effect_Dust[" + i + "] is null");
				}
			}
			return m_list_effect_Dust[m_Counter];
		}

		public GameObject GetObject_Mandrake()
		{
			return m_list_effect_Mandrake[m_Counter];
		}
	}
}
