/*
 * Chooses a networking role at startup from the screen resolution: a 1920x1080 display connects as
 * a client to serverAddress, and any other resolution launches a server. Both use port 25000
 * through Unity's legacy Network API.
 */
using UnityEngine;

public class Serverable : MonoBehaviour {
	public string serverAddress = "192.168.1.51";
	// Use this for initialization
	void Start () {
	    Resolution res = Screen.currentResolution;
        // Width and height digits are joined with no separator, so 1920 and 1080 give "19201080".
        string dims = "" + res.width + res.height;
        if(dims != "19201080")
        {
            LaunchServer();
        }
        else
        {
            ConnectToServer();
        }
	}

    void LaunchServer()
    {
        Debug.Log("Just test");
        Network.incomingPassword = "test";
        // Accepts up to 32 connections on port 25000, with NAT punchthrough off.
        Network.InitializeServer(32, 25000, false);
    }

    void ConnectToServer()
    {
        Debug.Log("Just test2");
        var error = Network.Connect(serverAddress, 25000);
        if(error == NetworkConnectionError.NoError)
        {
            Debug.Log("Connection success!");
        }
        else
        {
            Debug.Log("Ooops!");
        }
    }
}
