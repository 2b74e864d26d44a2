/*
 * Loads game prefabs from Resources only when first needed and keeps each one in a static field,
 * so only the first read of a property pays for the load. Figures are loaded all at once into a
 * map keyed by shape. Every other property holds one asset and repeats its load for as long as its
 * field is still null.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Prefabs
{
    /// <summary>
    /// Stays null until the first read of Figures calls InitFigures.
    /// </summary>
    private static Dictionary<Figure.Shape, Figure> _figures;
    public static Dictionary<Figure.Shape, Figure> Figures
    {
        get
        {
            if (_figures == null)
            {
                InitFigures();
            }

            return _figures;
        }
    }

    /// <summary>
    /// Fills a local map and assigns it to _figures only at the end, so a half-filled map is never
    /// stored. Add throws on a duplicate shape key. A prefab that is missing from Resources is
    /// stored as a null entry, not left out.
    /// </summary>
    private static void InitFigures()
    {
        var result = new Dictionary<Figure.Shape, Figure>();
        result.Add(Figure.Shape.BackLBlock, Resources.Load<Figure>("Prefabs/Figures/Back-L-Block"));
        result.Add(Figure.Shape.LBlock, Resources.Load<Figure>("Prefabs/Figures/L-Block"));
        result.Add(Figure.Shape.SBlock, Resources.Load<Figure>("Prefabs/Figures/S-Block"));
        result.Add(Figure.Shape.ZBlock, Resources.Load<Figure>("Prefabs/Figures/Z-Block"));
        result.Add(Figure.Shape.TBlock, Resources.Load<Figure>("Prefabs/Figures/T-Block"));
        result.Add(Figure.Shape.Stick, Resources.Load<Figure>("Prefabs/Figures/Stick"));
        result.Add(Figure.Shape.Dot, Resources.Load<Figure>("Prefabs/Figures/Dot"));
        result.Add(Figure.Shape.Corner, Resources.Load<Figure>("Prefabs/Figures/Corner"));
        result.Add(Figure.Shape.Cube, Resources.Load<Figure>("Prefabs/Figures/Cube"));
        result.Add(Figure.Shape.ShortStick, Resources.Load<Figure>("Prefabs/Figures/ShortStick"));
        _figures = result;
    }

    private static Block _block;
    public static Block Block
    {
        get
        {
            if (_block == null)
            {
                _block = Resources.Load<Block>("Prefabs/Block");
            }

            return _block;
        }
    }

    private static Cell _cell;
    public static Cell Cell
    {
        get
        {
            if (_cell == null)
            {
                _cell = Resources.Load<Cell>("Prefabs/Cell");
            }

            return _cell;
        }
    }

    private static TargetView _targetView;
    public static TargetView TargetView
    {
        get
        {
            if (_targetView == null)
            {
                _targetView = Resources.Load<TargetView>("Prefabs/UI/TargetCounter");
            }

            return _targetView;
        }
    }

    /// <summary>
    /// The cleaner uses the Figure type but is kept out of the shape map and loaded on its own.
    /// </summary>
    private static Figure _cleaner;
    public static Figure Cleaner
    {
        get
        {
            if (_cleaner == null)
            {
                _cleaner = Resources.Load<Figure>("Prefabs/Figures/Cleaner");
            }

            return _cleaner;
        }
    }

    private static BonusDrop _bonusDrop;
    public static BonusDrop BonusDrop
    {
        get
        {
            if (_bonusDrop == null)
            {
                _bonusDrop = Resources.Load<BonusDrop>("Prefabs/BonusDrop");
            }

            return _bonusDrop;
        }
    }

    /// <summary>
    /// Loaded as a tk2d sprite component rather than as a game-specific type.
    /// </summary>
    private static tk2dSprite _hand;
    public static tk2dSprite Hand
    {
        get
        {
            if (_hand == null)
            {
                _hand = Resources.Load<tk2dSprite>("Prefabs/Hand");
            }

            return _hand;
        }
    }
}
