/*
 * Spawns puzzle pieces from a PuzzlePieceConfig, optionally at a given position, and has an
 * OnPieceSpawned event. Stats exposes builder statistics.
 */
using System;
using UnityEngine;

namespace DorlaRia
{
    public interface IPuzzlePieceBuilderService : IService
    {
        event Action<IPuzzlePiece> OnPieceSpawned;

        PuzzlePieceBuilderStats Stats { get; }

        void EndLevel();

        IPuzzlePiece SpawnPuzzlePiece(PuzzlePieceConfig config);
        IPuzzlePiece SpawnPuzzlePiece(PuzzlePieceConfig config, Option<Vector2> positionOption);
    }
}
