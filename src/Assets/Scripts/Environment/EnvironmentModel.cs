/*
 * Describes one kind of world piece by its scale, block type and hero flag. It compares by value,
 * so separate instances with the same three fields reach the same dictionary entry. The static
 * helpers rely on a block type's tens digit naming its scale: one picks a random type for a scale,
 * and the other swaps a type for a random sibling with the same tens digit.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentModel
{
    public WorldScales Scale { get; private set; }
    public BlockType Type { get; set; }
    public bool IsHero { get; set; }

    public EnvironmentModel(WorldScales scale, BlockType type)
        : this(scale, type, false)
    {
    }

    public EnvironmentModel(WorldScales scale, BlockType type, bool isHero)
    {
        Scale = scale;
        Type = type;
        IsHero = isHero;
    }

    public EnvironmentModel(EnvironmentModel model)
        : this(model.Scale, model.Type, model.IsHero)
    {
    }

    public override bool Equals(object obj)
    {
        EnvironmentModel model = obj as EnvironmentModel;
        return model != null && model.Scale == Scale && model.Type == Type && model.IsHero == IsHero;
    }

    public override int GetHashCode()
    {
        // Worked example: (int)Scale 2, (int)Type 23 and hero give (2 * 100 + 23) * 2 + 1 = 447;
        // models that are Equal always hash alike, since the hash reads the same three fields.
        return ((int)Scale * 100 + (int)Type) * 2 + (IsHero ? 1 : 0);
    }

    // The block type's tens digit is the scale's rank (SCALE1: 1, ..., SCALE4: 4)
    public static bool IsScaleMatchType(WorldScales scale, BlockType type)
    {
        return (int)type / 10 == Utility.GetEnumValues<WorldScales>().IndexOf(scale);
    }

    public static EnvironmentModel GenerateRandomEnvironment(WorldScales scale)
    {
        List<BlockType> types = Utility.GetEnumValues<BlockType>().FindAll(t => IsScaleMatchType(scale, t));
        // The int Random.Range excludes its upper bound, so any index of the list can come out.
        return new EnvironmentModel(scale, types[Random.Range(0, types.Count)], false);
    }

    // Another type of the same scale, or the same one if there is no other
    public static BlockType ChangeType(BlockType type)
    {
        List<BlockType> types = Utility.GetEnumValues<BlockType>().FindAll(t => t != type && (int)t / 10 == (int)type / 10);
        if (types.Count == 0)
        {
            return type;
        }
        return types[Random.Range(0, types.Count)];
    }
}
