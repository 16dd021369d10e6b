using System;
using UnityEngine;

namespace Syderex.OwlNGUIExtensions
{
	/// <summary>
	/// Recycling list: a fixed pool of items (ListItems, copies of ItemTemplate) shows the rows
	/// FirstIndex .. FirstIndex + pool - 1 of Capacity rows. OnListInitialised is raised once the
	/// pool exists and every component has started; OnListItemUpdated(item, row) asks the owner
	/// to fill an item for its row.
	/// </summary>
	public class OwlNGUIDynamicList : MonoBehaviour
	{
		//============================================================================
		// Declare
		//============================================================================
		public GameObject ItemTemplate;
		public int PoolSize = 8;
		public float ItemHeight = 100f;

		public GameObject[] ListItems;
		public int Capacity;
		public int FirstIndex;

		public event Action<GameObject, int> OnListItemUpdated;
		public event Action OnListInitialised;

		bool is_initialised;

		//============================================================================
		// Unity
		//============================================================================
		void Awake()
		{
			if (ListItems == null || ListItems.Length == 0)
			{
				ListItems = new GameObject[PoolSize];
				for (int i = 0; i < PoolSize; i++)
				{
					GameObject item = (GameObject)Instantiate(ItemTemplate);
					item.name = i.ToString();
					item.transform.parent = transform;
					item.transform.localPosition = new Vector3(0f, -ItemHeight * i, 0f);
					ListItems[i] = item;
				}
				ItemTemplate.SetActive(false);
			}
		}

		void Update()
		{
			if (!is_initialised)
			{
				is_initialised = true;
				if (OnListInitialised != null)
					OnListInitialised();
			}
		}

		//============================================================================
		// Functions
		//============================================================================
		public bool IsListItemVisible(int index)
		{
			return index >= FirstIndex && index < FirstIndex + ListItems.Length && index < Capacity;
		}

		public GameObject GetListItemAt(int index)
		{
			return ListItems[index % ListItems.Length];
		}

		/// <summary>
		/// Shows the items of the visible rows (hides the rest) and has each one filled.
		/// </summary>
		public void RefreshListItems()
		{
			if (FirstIndex > Mathf.Max(0, Capacity - ListItems.Length))
				FirstIndex = Mathf.Max(0, Capacity - ListItems.Length);

			for (int i = FirstIndex; i < FirstIndex + ListItems.Length; i++)
			{
				GameObject item = GetListItemAt(i);
				if (i < Capacity)
				{
					item.SetActive(true);
					item.transform.localPosition = new Vector3(0f, -ItemHeight * i, 0f);
					if (OnListItemUpdated != null)
						OnListItemUpdated(item, i);
				}
				else
				{
					item.SetActive(false);
				}
			}
		}
	}
}
