/*
 * Writes a count into the label and shows the completion panel once it reaches 50; smaller counts
 * never hide it.
 */
using Veltalor;
using UnityEngine;

public class Recommend_Friend : MonoBehaviour
{
	public UILabel Label_RemainCount;

	public GameObject Panel_CompleteRecommend;

	public void Set_RecommendCount(int count)
	{
		int completeCount = 50;
		Label_RemainCount.text = count.ToString();
		if (count >= completeCount)
		{
			Panel_CompleteRecommend.SetActive(true);
		}
	}
}
