/*
 * Serializable data shapes for a response: a status code, a message and an array of entries, each
 * carrying a name, app id, link, description, icon string and a Sprite slot.
 */
using UnityEngine;

[System.Serializable]
public class ResponseInfo
{
    public int response;
    public ResponseData[] data;
    public string msg;

    public ResponseInfo()
    {
        msg = string.Empty;
    }
}

[System.Serializable]
public class ResponseData
{
    public Sprite iconSprite;

    public string name;
    public string app_id;
    public string link;
    public string description;
    public string icon;

    /// <summary>
    /// Strings start empty instead of null; iconSprite stays null until it is assigned.
    /// </summary>
    public ResponseData()
    {
        name = string.Empty;
        app_id = string.Empty;
        link = string.Empty;
        description = string.Empty;
        icon = string.Empty;
    }

}
