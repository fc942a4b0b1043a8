/*
 * Pairs a team index with a sprite whose asset name serves as the team name; GetSpriteFromAllTeams
 * instead fetches GameManager's totalTeams entry at that index.
 */
using UnityEngine;

[System.Serializable]
public class TeamInfo
{
    public int index;

    [SerializeField]
    private Sprite teamSprite;

    public string teamName
    {
        get { return teamSprite.name; }
    }
    public Sprite TeamSprite
    {
        get { return teamSprite; }
    }

    public Sprite GetSpriteFromAllTeams()
    {
        return GameManager._instance.totalTeams[index].TeamSprite;
    }
}
