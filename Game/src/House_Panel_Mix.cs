using UnityEngine;

/// <summary>
/// Town screen of the mixed mandrakes: a grid of House_Mix_Block tiles, each opening its info
/// window (House_Info_Mix) and showing a focus marker.
/// </summary>
public class House_Panel_Mix : MonoBehaviour
{
	public GameObject obj_block;	// parent of the House_Mix_Block tiles

	public void ShowHouseMix()
	{
		msystem.Font_Reset(this.gameObject);
		ResetFocus();
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(9);
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	public void ResetFocus()
	{
		for (int i = 0; i < obj_block.transform.childCount; i++)
		{
			House_Mix_Block block = obj_block.transform.GetChild(i).GetComponent<House_Mix_Block>();
			if (block != null && block.obj_Focus != null)
			{
				block.obj_Focus.SetActive(false);
			}
		}
	}

	void CloseWin()
	{
		GameObject.Find("soundControl").GetComponent<System_Sound>().PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}
}
