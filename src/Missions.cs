/// <summary>
/// Each method sets which NPCs, chests and totems can be interacted with by calling SetInteract
/// across GameManager's npcObjects, chestObjects and totemObjects lists. Every method is a fixed
/// pattern with no conditions beyond the list index. Lists a method does not touch keep the flags
/// an earlier call gave them, so the result depends on which methods ran before.
/// </summary>
public static class Missions
{
    /// <summary>
    /// Only index 0 of the NPC list is enabled. With three NPCs, index 0 gets true and indices 1
    /// and 2 get false. All chests are disabled.
    /// </summary>
    public static void Mission1()
    {
        for (int a = 0; a < GameManager.instance.npcObjects.Count; a++)
        {
            if(a == 0)
            {
                GameManager.instance.npcObjects[a].SetInteract(true);
            }
            else
            {
                GameManager.instance.npcObjects[a].SetInteract(false);
            }
            
        }
        for (int a = 0; a < GameManager.instance.chestObjects.Count; a++)
        {
            
                GameManager.instance.chestObjects[a].SetInteract(false);
            
        }
    }
    /// <summary>
    /// All NPCs are turned off and all chests on.
    /// </summary>
    public static void Mission2()
    {
        for (int a = 0; a < GameManager.instance.npcObjects.Count; a++)
        {
            
                GameManager.instance.npcObjects[a].SetInteract(false);
            
        }
        for (int a = 0; a < GameManager.instance.chestObjects.Count; a++)
        {
            
                GameManager.instance.chestObjects[a].SetInteract(true);
            
        }
    }
    /// <summary>
    /// Every NPC and chest is turned off, and totems are left as they were.
    /// </summary>
    public static void Mission3()
    {
        for (int a = 0; a < GameManager.instance.npcObjects.Count; a++)
        {

            GameManager.instance.npcObjects[a].SetInteract(false);
           
        }
        for (int a = 0; a < GameManager.instance.chestObjects.Count; a++)
        {
            
                GameManager.instance.chestObjects[a].SetInteract(false);
            
        }
    }
    /// <summary>
    /// The first NPC is enabled and all totems are disabled. Chests keep their earlier flags.
    /// </summary>
    public static void Mission4()
    {
        for (int a = 0; a < GameManager.instance.npcObjects.Count; a++)
        {
            if (a == 0)
            {
                GameManager.instance.npcObjects[a].SetInteract(true);
            }
            else
            {
                GameManager.instance.npcObjects[a].SetInteract(false);
            }

        }
        for (int a = 0; a < GameManager.instance.totemObjects.Count; a++)
        {

            GameManager.instance.totemObjects[a].SetInteract(false);

        }
    }
    /// <summary>
    /// NPCs are turned off and every totem is turned on.
    /// </summary>
    public static void Mission5()
    {
        for (int a = 0; a < GameManager.instance.npcObjects.Count; a++)
        {

            GameManager.instance.npcObjects[a].SetInteract(false);

        }
        for (int a = 0; a < GameManager.instance.totemObjects.Count; a++)
        {

            GameManager.instance.totemObjects[a].SetInteract(true);

        }
    }
    /// <summary>
    /// NPCs and totems are both turned off.
    /// </summary>
    public static void Mission6()
    {
        for (int a = 0; a < GameManager.instance.npcObjects.Count; a++)
        {

            GameManager.instance.npcObjects[a].SetInteract(false);

        }
        for (int a = 0; a < GameManager.instance.totemObjects.Count; a++)
        {

            GameManager.instance.totemObjects[a].SetInteract(false);

        }
    }
    /// <summary>
    /// Only the NPC list changes, so chests and totems keep their previous flags.
    /// </summary>
    public static void Mission7()
    {
        for (int a = 0; a < GameManager.instance.npcObjects.Count; a++)
        {
            if (a == 0)
            {
                GameManager.instance.npcObjects[a].SetInteract(true);
            }
            else
            {
                GameManager.instance.npcObjects[a].SetInteract(false);
            }

        }
    }
    /// <summary>
    /// Every NPC is disabled, and the other lists are untouched.
    /// </summary>
    public static void Mission8()
    {
        for (int a = 0; a < GameManager.instance.npcObjects.Count; a++)
        {

            GameManager.instance.npcObjects[a].SetInteract(false);

        }

    }
    /// <summary>
    /// Changes nothing, so every flag stays as the previous call left it.
    /// </summary>
    public static void Mission9()
    {
        
    }
}
