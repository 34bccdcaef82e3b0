/*
 * A message with no fields; Create always returns the same single static instance.
 */
using UnityEngine;


public class MessageHideSplashScreen : IMessage {

    private MessageHideSplashScreen()
    {
    }

    private static MessageHideSplashScreen instance = new MessageHideSplashScreen();
    public static MessageHideSplashScreen Create()
    {
        return instance;
    }

}
