using UnityEngine;
using System;

namespace FlyingWormConsole3
{
	/// <summary>
	/// A dummy implementation of ConsoleProRemoteServer to avoid including communication code in release build
	/// </summary>
	 public class ConsoleProRemoteServer : MonoBehaviour
	{
		/// <summary>
		/// Should we try to use NAT punchthrough to allow a connection from outside the NAT?
		/// </summary>
		public bool useNATPunch;
		/// <summary>
		/// The port to try to use on this machine for incoming connections from Console Pro Remote clients.
		/// </summary>
		public int port = 51000;
		
		/// <summary>
		/// Called on Awake
		/// </summary>
		/// <remarks>
		/// Logs a message stating that this server will do nothing in release mode
		/// </remarks>
		public void Awake()
		{
			// Nothing here opens a connection, and this class never reads port or useNATPunch.
			Debug.Log("Console Pro Remote Server is disabled in release mode, please use a Development build or define DEBUG to use it");
		}
	}
}
