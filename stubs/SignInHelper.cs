// Stand-in for the play-service sign-in plugin's helper component, a service that isn't rebuilt
// here: nothing is signed in, it only marks the player connected or not and sends the plugin's
// messages back to its GameObject.
using UnityEngine;

public class SignInHelper : MonoBehaviour
{
    public bool connected;

    public void ConnectToPlaySertivce()
    {
        connected = true;
        gameObject.SendMessage("PlayerConnectd");
    }

    public void SignOut()
    {
        if (connected)
        {
            connected = false;
            gameObject.SendMessage("PlayerDisconected");
        }
    }
}
