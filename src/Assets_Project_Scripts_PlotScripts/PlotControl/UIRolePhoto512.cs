/*
 * Builds a player portrait texture name from expression and role index and passes it to
 * UINPCIcon512.SetTexture.
 */
using UnityEngine;
using Assets.Scripts.Model.BLHX;
using Assets.Scripts.Model.BLHX.Static;
using Assets.Scripts.Model.BLHX.Dynamic;

public class UIRolePhoto512
{
    public static void SetTexture(UITexture texture, int role_index, NPCExpression expression)
    {
        // The expression's numeric value becomes a single character, not its digits: value 97 with
        // role 3 gives "npc_player_a_3".
        string texture_name = "npc_player_" + (char)(int)expression + "_" + role_index;
        UINPCIcon512.SetTexture(texture,texture_name);
    }
}
