using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BlockConditionModel
{
    public List<GameStates> States = new List<GameStates>();   // game states the block may appear in (empty: any)
    public int MinTemp = 0;                                     // lowest temperature allowed (inclusive)
    public int MaxTemp = int.MaxValue;                          // highest temperature allowed (inclusive)

    public static bool IsConditionSatisfied(GameStates state, int temp, BlockConditionModel condition)
    {
        if (condition == null)
        {
            return true;
        }
        bool isStateAllowed = condition.States == null || condition.States.Count == 0 || condition.States.Contains(state);
        return isStateAllowed && temp >= condition.MinTemp && temp <= condition.MaxTemp;
    }
}
