/*
 * Serializable Facebook login state: an empty auth token and a flag that starts false.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayerFacebookData
{    
    public string authToken;
    public bool promptedForFacebookLogin;

    public PlayerFacebookData()
    {
        authToken = string.Empty;
        promptedForFacebookLogin = false;
    }
}
