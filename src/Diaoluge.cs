/*
 * Serializable data: each NPC entry holds a name, a type and grouped lists of dialogue lines.
 */
using UnityEngine;

[System.Serializable]
public class Diaoluges
{
    public string[] diaoluges;
}

[System.Serializable]
public class Diaoluge
{
    public string NPCName;

    public DiaolugesScript.NPCType NPCType;

    public Diaoluges[] diaoluges;

}
