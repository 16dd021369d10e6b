/*
 * Fills one emoticon slot in the shop from a row dictionary. It sets the animation library and
 * clip, a state icon, a set-item badge, and either owned and equipped markers or the buy button
 * and price. When the item has set items, Update switches the clip once per second through the
 * names that GetEquipItemSetItems returned. InitSlot must run first, since Update and
 * ChangeEmoticonClip use the fields it fills.
 */
using UnityEngine;

public class Shop_Moonbangoo_slotemoticon : MonoBehaviour
{
	public tk2dSpriteAnimator obj_item;

	public tk2dSprite state_icon;

	public tk2dSlicedSprite haveCheck;

	public GameObject buyButton;

	public tk2dSprite PriceIcon;

	public tk2dTextMesh PriceValue;

	public GameObject getCheck;

	public GameObject UseIcon;

	public GameObject setItem;

	public UILabel setItemCount;

	private int m_setItemCount;

	private string[] m_getSetItems;

	private int m_nowIndex;

	private bool m_ShowClips;

	private float m_Timer;

	public void InitSlot(System.Collections.Generic.Dictionary<string, string> a_dic, Object m_set_asset_clip)
	{
		msystem.Font_Reset(base.gameObject);
		obj_item.Library = m_set_asset_clip as tk2dSpriteAnimation;
		obj_item.Play(a_dic["clip_name"]);
		// A state of "-" means no state icon; any other value picks the sprite "UI_shop_" plus
		// that state.
		if (a_dic["state"] != "-")
		{
			state_icon.gameObject.SetActive(true);
			state_icon.SetSprite(string.Format("UI_shop_{0}", a_dic["state"]));
		}
		else
		{
			state_icon.gameObject.SetActive(false);
		}
		m_setItemCount = msystem.CheckEquipItemSetItemCount(a_dic["item_id"]);
		m_getSetItems = msystem.GetEquipItemSetItems(a_dic["item_id"], a_dic["clip_name"]);
		// Counts below 1 hide the "+N" badge and switch off clip cycling in Update.
		if (m_setItemCount < 1)
		{
			setItem.SetActive(false);
			m_ShowClips = false;
		}
		else
		{
			setItem.SetActive(true);
			setItemCount.text = $"+{m_setItemCount}";
			m_ShowClips = true;
		}
		if (msystem.CheckEquipItemState(a_dic))
		{
			haveCheck.SetSprite("UI_seed_growing");
			buyButton.SetActive(false);
			getCheck.SetActive(true);
			// The equipped marker is shown only when this item id equals the id stored for equip
			// slot 2.
			if (a_dic["item_id"] == Memory.Instance.user_Equip_slot_2_emoti)
			{
				UseIcon.SetActive(true);
			}
			else
			{
				UseIcon.SetActive(false);
			}
		}
		else
		{
			haveCheck.SetSprite("UI_seed_select");
			buyButton.SetActive(true);
			getCheck.SetActive(false);
			PriceIcon.SetSprite(msystem.GetIconFromPriceType(a_dic["price_type"]));
			PriceValue.text = a_dic["price"];
		}
	}

	private void Update()
	{
		if (m_ShowClips)
		{
			m_Timer += Time.deltaTime;
			if (m_Timer >= 1f)
			{
				ChangeEmoticonClip();
				// The timer is set to 0 rather than reduced by 1, so any time past the second is
				// dropped.
				m_Timer = 0f;
			}
		}
	}

	private void ChangeEmoticonClip()
	{
		m_nowIndex++;
		// The index runs from 0 up to m_setItemCount inclusive. With a count of 2 it plays indices
		// 1, 2, 0, 1 and so on, so m_getSetItems must hold at least count + 1 names.
		if (m_nowIndex > m_setItemCount)
		{
			m_nowIndex = 0;
		}
		obj_item.Play(m_getSetItems[m_nowIndex]);
	}
}
