using UnityEngine;

/// <summary>
/// Wrapper of the IGAWorks analytics SDK. Stand-in: the SDK is not here, every event is only
/// logged.
/// </summary>
public class IGAWorks_Manager
{
	static IGAWorks_Manager instance;

	public static IGAWorks_Manager Instance
	{
		get
		{
			if (instance == null)
				instance = new IGAWorks_Manager();
			return instance;
		}
	}

	public void NewUserSession(string activity)
	{
		Debug.Log("IGAWorks NewUserSession : " + activity);
	}

	public void UserRetention(string activity)
	{
		Debug.Log("IGAWorks UserRetention : " + activity);
	}

	public void Purchasing_API(string order_id, string product_id, string product_name, double price, int quantity)
	{
		Debug.Log(string.Format("IGAWorks Purchasing : {0} / {1} / {2} / {3} / {4}", order_id, product_id, product_name, price, quantity));
	}
}
