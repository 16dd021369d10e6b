using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// [Singleton]
/// [MonoBehaviour]
/// 
/// 
/// 게임로직 상의 본의 아니게 두개의 알림창 또는 팝업창이 동시에 떠버리는 현상을 방지하기 위해서
/// 알림창을 띄우는 로직과 알림창 클래스 사이에 중간계하는 클래스
/// 
/// 이 오브젝트를 통해서 알림창을 띄우도록 한다.
/// 
/// </summary>
public sealed class MessageBoxBroker : MonoBehaviour {
	/// <summary>
	/// Pending show actions, run in order at most one per frame. The queue is created in OnEnable,
	/// so enqueueing before the component has been enabled throws.
	/// </summary>
	private Queue<System.Action> queue;
	private UnityEngine.Object lockObject = new UnityEngine.Object();
	public bool IsShown { private set; get; }
	
	public static MessageBoxBroker GetInstance()
	{
		// The singleton is found by GameObject name and created on first use. Renaming the object
		// breaks the lookup.
		GameObject GO = GameObject.Find("_MessageBoxBroker");
		MessageBoxBroker instance = null;
		
		if(GO == null)
		{
			GO = new GameObject ("_MessageBoxBroker");
			instance = GO.AddComponent<MessageBoxBroker>();
		}
		else
		{
			instance = GO.GetComponent<MessageBoxBroker>();
		}
		
		return instance;
	}
	
	public void SetMessageBoxClosed()
	{
		// Update reads IsShown without this lock, so the lock only serializes writers.
		lock (this.lockObject) {
			this.IsShown = false;
		}
	}
	
	public void SetMessageBoxShow(Action onShowAction)
	{
		this.queue.Enqueue (onShowAction);
	}
	
	void Start()
	{
	}

	// Update is called once per frame
	void Update () {
		if (this.queue.Count > 0 && this.IsShown == false) {
			// IsShown is set before invoking, so an alert enqueued during the action waits for the
			// next close.
			IsShown = true;
			
			queue.Dequeue().Invoke();
			Debug.Log("queue.Dequeue().Invoke()");
			
			
		}
	}
	
	void OnEnable() 
	{
		// The object survives scene loads. That keeps queued alerts and the shown flag across
		// scenes.
		DontDestroyOnLoad(this.gameObject);
		this.queue = new Queue<Action>();
	}
	void OnDisable() 
	{
	}
}
