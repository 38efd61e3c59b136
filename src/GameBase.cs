/*
 * A ScriptableObject asset holding one integer, choose, reached through Setting's gb field.
 */
using UnityEngine;

public class GameBase : ScriptableObject
{
    public int choose;
}
