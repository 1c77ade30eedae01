/*
 * Checks that the button on a GameObject beside the sign-in helper logs the connection and then
 * the disconnection, but only when the click falls inside it.
 */
using UnityEngine;
using Xunit;

public class JSUseExampleTests
{
    private static string ClickAndSignOut(float x, float y)
    {
        GameObject gameObject = new GameObject();
        SignInHelper helper = gameObject.AddComponent<SignInHelper>();
        JSUseExample button = gameObject.AddComponent<JSUseExample>();
        GUI.click = (x, y);
        try
        {
            return BFSPathTests.Logs(() =>
            {
                button.OnGUI();
                helper.SignOut();
            });
        }
        finally
        {
            // The click is cleared even if the button throws, so other tests never see a pending
            // click.
            GUI.click = null;
        }
    }

    [Fact]
    public void AClickOnConnectLogsTheConnectionThenTheDisconnection()
    {
        string logs = ClickAndSignOut(50, 100).Replace("\r", "");
        Assert.Equal("Player Connected Event received\nPlayer Disconected Event received\n", logs);
        // A click at 5.5 misses the button, so nothing connects and the sign-out sends no message.
        Assert.Equal("", ClickAndSignOut(5, 5));
    }
}
