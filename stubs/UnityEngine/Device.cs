// Stand-in for Unity's Java bridge and Network (not Unity): no Java VM; the few Java calls that the
// game makes are answered from this machine and the host's screen, and Network is plain TCP on this machine.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		readonly Dictionary<string, object> _fields = new Dictionary<string, object>();

		/// <summary>
		/// No Java object is made and the arguments are ignored. Get then finds only the fields
		/// that a getMetrics call stored into this object, unlike Unity, which reads real Java
		/// fields.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Dispose() { }

		public T Get<T>(string fieldName) { return (T)_fields[fieldName]; }

		public void Call(string methodName, params object[] args) { Call<object>(methodName, args); }

		public T Call<T>(string methodName, params object[] args)
		{
			switch (className + "." + methodName) {
				case "java.lang.Runtime.availableProcessors":
					return (T)(object)Environment.ProcessorCount;
				case "android.app.Activity.getWindowManager":
					return (T)(object)new AndroidJavaObject("android.view.WindowManager");
				case "android.view.WindowManager.getDefaultDisplay":
					return (T)(object)new AndroidJavaObject("android.view.Display");
				case "android.view.Display.getMetrics":
					AndroidJavaObject metrics = (AndroidJavaObject)args[0];
					metrics._fields["densityDpi"] = Host.dpi;
					metrics._fields["xdpi"] = (float)Host.dpi;
					metrics._fields["ydpi"] = (float)Host.dpi;
					metrics._fields["widthPixels"] = Screen.width;
					metrics._fields["heightPixels"] = Screen.height;
					return default(T);
			}
			throw new UnityException("java.lang.NoSuchMethodError: " + className + "." + methodName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (className + "." + methodName == "java.lang.Runtime.getRuntime") return (T)(object)new AndroidJavaObject("java.lang.Runtime");
			throw new UnityException("java.lang.NoSuchMethodError: " + className + "." + methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			if (className + "." + fieldName == "com.unity3d.player.UnityPlayer.currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
			throw new UnityException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
		}
	}

	public enum NetworkConnectionError
	{
		NoError = 0, CreateSocketOrThreadFailure = -1, IncorrectParameters = -2, ConnectionFailed = 15
	}

	public static class Network
	{
		public static string incomingPassword = "";
		static TcpListener _listener;

		/// <summary>
		/// useNat and incomingPassword are ignored here; Unity's server uses them.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			try {
				if (_listener != null) _listener.Stop();
				_listener = new TcpListener(IPAddress.Any, listenPort);
				_listener.Start(connections);
				return NetworkConnectionError.NoError;
			} catch (SocketException) {
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
		}

		public static NetworkConnectionError Connect(string IP, int remotePort)
		{
			using (TcpClient client = new TcpClient()) {
				try {
					// Opens a TCP connection, waits up to three seconds and closes it at once.
					// Unity's Network.Connect returns at once and keeps the connection, reporting
					// through OnConnectedToServer.
					return client.ConnectAsync(IP, remotePort).Wait(3000) ? NetworkConnectionError.NoError : NetworkConnectionError.ConnectionFailed;
				} catch (Exception) {
					return NetworkConnectionError.ConnectionFailed;
				}
			}
		}
	}
}
