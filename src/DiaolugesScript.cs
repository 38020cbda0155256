/*
 * Holds the dialogue table for every NPC and exposes the first constructed instance through a
 * static field.
 */
using UnityEngine;

public class DiaolugesScript : MonoBehaviour
{
    public static DiaolugesScript instance;
    public enum NPCType 
    {
        NPC0,
        NPC1,
        NPC2,
    }
    public Diaoluge[] diaoluges;

    public DiaolugesScript()
    {
        if(instance == null)
        {
            instance = this;
        }
    }
}
