/*
 * Scans the scene objects on every call and returns null when no battle manager exists.
 */
using UnityEngine;

public static class Find
{
    public static Data_战斗管理器Zd Get战斗管理器()
    {
        return Object.FindObjectOfType<Data_战斗管理器Zd>();
    }
}
