/*
 * Holds one public integer counter and nothing else.
 */
using DG.Tweening;
using UnityEngine;

public class PuzzlePieceBuilderStats
{
    public int FatJelliesSpawnedCount;
}
