/*
 * Detail panel for the seed picked in a pot's seed list. ShowInfo builds an EventSeed, RandomSeed
 * or NormalSeed for the pot and seed id, and keeps it in m_CurrentSeed. The per-frame update and
 * the buy and plant calls are all passed on to that object. ShowInfo must be called before
 * BuyItem, PlantSeed or PlantSeedError, because those use m_CurrentSeed without a null check.
 */
using Veltalor;
using Syderex.CodeExtensions;
using UnityEngine;

public class Shop_PotList_Detail : MonoBehaviour
{
	public GameObject Parent_panel;

	public UIScrollView mandlist_scroll;

	public GameObject groupseedlist;

	public GameObject mandlist_grid;

	public GameObject buy_seed_btn;

	public GameObject buy_seed_price_icon;

	public GameObject buy_seed_price_value;

	public GameObject random_seeding_btn;

	public GameObject random_seeding_price_icon;

	public GameObject random_seeding_price_value;

	public GameObject have_label_1;

	public GameObject have_label_2;

	public tk2dBaseSprite seed_grade;

	public GameObject complete_icon;

	public GameObject buying_Message;

	private Seed m_CurrentSeed;

	private void Update()
	{
		if (m_CurrentSeed != null)
		{
			m_CurrentSeed.Update();
		}
	}

	public void ShowInfo(int arg_PotID, string arg_SeedID, bool arg_Event = false)
	{
		msystem.Font_Reset(base.gameObject);
		m_CurrentSeed = GetProperSeed(base.gameObject, arg_PotID, arg_SeedID, arg_Event);
		m_CurrentSeed.ShowInfo();
	}

	private void BuyItem()
	{
		m_CurrentSeed.BuyItem();
	}

	public void CancelConfirm()
	{
	}

	private void PlantSeed()
	{
		m_CurrentSeed.PlantSeed();
	}

	private void PlantSeedError()
	{
		m_CurrentSeed.PlantSeedError();
	}

	private Seed GetProperSeed(GameObject arg_obj_DetailView, int arg_PotID, string arg_SeedID, bool arg_Event)
	{
		// The event flag is checked first, so an event seed is always built as an EventSeed, even
		// if its data row would count as random.
		if (arg_Event)
		{
			DebuggingUtility.Log("SeedType ==> Event");
			return new EventSeed(arg_obj_DetailView, arg_PotID, arg_SeedID, arg_Event);
		}
		if (IsItRandomSeed(arg_SeedID.ToInt()))
		{
			return new RandomSeed(arg_obj_DetailView, arg_PotID, arg_SeedID, arg_Event);
		}
		return new NormalSeed(arg_obj_DetailView, arg_PotID, arg_SeedID, arg_Event);
	}

	private bool IsItRandomSeed(int arg_SeedID)
	{
		System.Collections.Generic.Dictionary<string, string> seedData = msystem.LoadSeedDataTypeDictionaryFromID(arg_SeedID.ToString());
		// A seed whose row has item_id "0" counts as random.
		if (seedData["item_id"] == "0")
		{
			return true;
		}
		return false;
	}
}
