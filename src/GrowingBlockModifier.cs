/*
 * Grows a new block into the nearest free cell each time the player-move action fires. Configure
 * turns a 3×3 pattern into an ordered list of search directions. The action start runs a
 * breadth-first search out from the piece, passing only through cells held by blocks of the same
 * brush, and spawns a hidden piece in the first free cell. The action finish reveals that piece by
 * scaling it up from zero while sliding it in from the cell it grew from, and lets the base finish
 * only once the slide is done. CancelAction and Reset despawn a piece that was spawned but not yet
 * revealed.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    public class GrowingBlockModifier : PlayerMoveActionModifier
    {
        /// <summary>
        /// Time in seconds for both the scale-up and the slide tweens.
        /// </summary>
        private const float _duration = 0.4f;

        private PuzzlePieceConfig _puzzlePieceConfig;
        /// <summary>
        /// Every layer except Jelly and Water, so jellies and fluid volumes never count as filling
        /// a cell.
        /// </summary>
        private LayerMask _collisionMask = ~LayerMask.GetMask("Jelly") & ~LayerMask.GetMask("Water");
        private List<Vector2> _searchDirections = new List<Vector2>();
        /// <summary>
        /// Zero or less means there is no limit on how many same-type blocks the search may pass
        /// through.
        /// </summary>
        private int _maxPieces;
        private float _stepWidth;

        /// <summary>
        /// Holds a spawned but hidden piece between the start and the finish of the action, with
        /// its target scale and the offset it slides in by.
        /// </summary>
        private class ExpandData
        {
            public PuzzlePiece Piece;
            public Vector2 Scale;
            public Vector2 MoveBy;
        }
        private ExpandData _expandData;

        public GrowingBlockModifier()
        {
            Type = ModifierType.GrowingBlock;
        }

        /// <summary>
        /// Maps the spawn config's piece type to a block kind; no config, or any other type, gives
        /// None.
        /// </summary>
        public BlockType BlockType
        {
            get
            {
                if (_puzzlePieceConfig != null)
                {
                    switch (_puzzlePieceConfig.Type)
                    {
                        case PuzzlePieceType.BlockerSmall:
                            return BlockType.Grass;
                        case PuzzlePieceType.BlockerMedium:
                            return BlockType.Dirt;
                        case PuzzlePieceType.BlockerHard:
                            return BlockType.Stone;
                    }
                }
                return BlockType.None;
            }
        }

        public override void Configure(ModifierConfig config)
        {
            base.Configure(config);

            var growingConfig = config as GrowingBlockModifierConfig;
            if (growingConfig != null)
            {
                _playerMovesTillAction = growingConfig.PlayerMovesTillAction;
                // The move countdown starts full, and a hit adds back the full count.
                _movesRemaining = _playerMovesTillAction;
                _movesToAddOnHit = _playerMovesTillAction;
                _resetOnHit = growingConfig.ResetOnHit;
                _maxPieces = growingConfig.MaxPieces;
                _stepWidth = growingConfig.StepWidth;
                _puzzlePieceConfig = growingConfig.PuzzlePieceConfig;

                Vector3 size = GetComponent<Collider2D>().bounds.size;
                _searchDirections = DirectionsFromPattern(growingConfig.pattern, size);
            }
        }

        /// <summary>
        /// The pattern is 3×3 in row-major order with index x + 3y and row 0 at the top; a positive
        /// entry gives the search order of that neighbor. Entries must lie between 0 and 8 to fit
        /// the nine order slots, and a repeated order number keeps only the direction visited last.
        /// Example: 1 at index 1 and 2 at index 5 give [(0, 1), (1, 0)].
        /// </summary>
        private List<Vector2> DirectionsFromPattern(int[] pattern, Vector2 size)
        {
            int patternSize = 3;
            List<Vector2> directions = new List<Vector2>();
            Vector2[] directionsByOrder = new Vector2[patternSize * patternSize];

            for (int x = 0; x < patternSize; ++x)
            {
                for (int y = 0; y < patternSize; ++y)
                {
                    int patternIdx = x + (y * patternSize);
                    if (pattern[patternIdx] > 0)
                    {
                        // x - 1 maps the columns to -1..1, and y is negated so that the top row
                        // points up.
                        var v = new Vector2(x - 1, -(y - 1));
                        directionsByOrder[pattern[patternIdx]] = v;
                    }
                }
            }

            foreach (var dir in directionsByOrder)
            {
                // Slot 0, unused slots and the center cell all hold zero and are dropped, which
                // leaves directions in ascending order.
                if (dir != Vector2.zero)
                {
                    directions.Add(dir);
                }
            }
            return directions;
        }

        public override void Reset()
        {
            // Runs before the base reset so that a piece still hidden from an unfinished action is
            // despawned.
            CancelAction();
            base.Reset();
            _puzzlePieceConfig = null;
            _searchDirections.Clear();
        }

        protected override void DoActionOnStarted()
        {
            base.DoActionOnStarted();
            PuzzlePieceConfig pieceConfig = _puzzlePieceConfig;
            FillEmptyPlace(PPiece.CachedTransform.position, pieceConfig);
        }

        protected override void DoActionOnFinished()
        {
            // When the search filled no cell, nothing happens here and the base finish is not
            // called.
            if (_expandData != null)
            {
                // The base finish waits for the slide tween to end. _expandData is cleared at
                // once, so a later CancelAction cannot despawn the piece while it grows.
                FinishExpandPiece(_expandData).OnComplete(() =>
                {
                    base.DoActionOnFinished();
                });
                _expandData = null;

                // Play 'ACTION!' animation
                Callback(CallbackType.OnPlayerMoveAction);
            }
        }

        protected override void CancelAction()
        {
            if (_expandData != null)
            {
                // The piece was moved to the hidden layer when it was spawned, so its layer is
                // restored before it goes back.
                _expandData.Piece.MoveToDefaultLayer();
                _expandData.Piece.DespawnSilently();
                _expandData = null;
            }
        }

        /// <summary>
        /// Starts to expand the piece
        /// </summary>
        private void StartExpandPiece(PuzzlePiece piece, Vector2 position, Vector2 moveDir)
        {
            // The scale is captured before anything else changes; FinishExpandPiece zeroes it and
            // then tweens back to its x component.
            Vector3 scale = piece.CachedTransform.localScale;
            // Hide the puzzle piece first to prevent some one-frame-glitches.
            piece.MoveToHiddenLayer();
            // The piece is placed at the target cell now, while hidden; the offset applied at the
            // finish makes it start from the neighboring cell.
            piece.CachedTransform.position = position;
            _expandData = new ExpandData()
            {
                Piece = piece,
                Scale = scale,
                MoveBy = moveDir,
            };
        }

        /// <summary>
        /// Finishes expanding the piece
        /// </summary>
        private Tween FinishExpandPiece(ExpandData expandData)
        {
            // Steps back by the offset so that the slide below ends on the target cell.
            expandData.Piece.CachedTransform.position -= (Vector3)expandData.MoveBy;
            expandData.Piece.CachedTransform.localScale = Vector2.zero;
            expandData.Piece.MoveToDefaultLayer();
            // The scale tween uses only the x component, which assumes a uniform scale.
            expandData.Piece.CachedTransform.DOScale(expandData.Scale.x, _duration);
            // The slide tween is returned so the caller can hang the base finish on its
            // completion.
            return expandData.Piece.CachedTransform.DOBlendableMoveBy(expandData.MoveBy, _duration);
        }

        private void FillEmptyPlace(Vector2 position, PuzzlePieceConfig config)
        {
            // Breadth-first search: offsetQueue runs in step with workingQueue so each cell is
            // dequeued with the direction it was reached by. processedPieces stops cells from
            // being queued twice, and placedPieces counts the same-type blocks passed through.
            Queue<Vector2> workingQueue = new Queue<Vector2>(30);
            Queue<Vector2> offsetQueue = new Queue<Vector2>(30);
            HashSet<Vector2> processedPieces = new HashSet<Vector2>();
            HashSet<Vector2> placedPieces = new HashSet<Vector2>();

            var b = GetComponent<Collider2D>().bounds;
            // Dividing by 2.1 instead of 2 makes the test box a little smaller than the piece; for
            // example, a piece 1 wide gives a half-size of about 0.476, so neighbors that only
            // touch are not found.
            var size = (Vector2)(b.size / 2.1f); // overlap a little less than expected
            var newPos = position;

            foreach (Vector2 dir in _searchDirections)
            {
                //Just start for all 8 neighbors
                Vector2 cellPos = newPos + (dir * _stepWidth);

                if (!processedPieces.Contains(cellPos))
                {
                    processedPieces.Add(cellPos);
                    workingQueue.Enqueue(cellPos);
                    offsetQueue.Enqueue(dir);
                }
            }

            while (workingQueue.Count > 0)
            {
                newPos = workingQueue.Dequeue();
                var moveDir = offsetQueue.Dequeue();

                //check for col in that place
                Collider2D foundCol = Physics2D.OverlapArea(newPos - size, newPos + size, _collisionMask);
                // The first free cell in search order is used, and only one piece is grown per
                // action.
                if (foundCol == null)
                {
                    FillSpaceWithSpawn(config, newPos, moveDir);
                    return;
                }
                else
                {
                    // An occupied cell only extends the search when it holds a same-type block;
                    // any other collider ends that branch.
                    TryFindNewFreeSpace(foundCol, placedPieces, newPos, processedPieces, workingQueue, offsetQueue);

                    // For example, with a limit of 3 the search ends without growing once three
                    // same-type blocks have been passed.
                    if ((_maxPieces > 0) && (placedPieces.Count >= _maxPieces))
                    {
                        return;
                    }
                }
            }
        }

        private void TryFindNewFreeSpace(Collider2D foundCollider, HashSet<Vector2> placedPieces, Vector2 newPos, HashSet<Vector2> processedPieces, Queue<Vector2> workingQueue, Queue<Vector2> offsetQueue)
        {
            PuzzlePiece p = foundCollider.gameObject.GetComponent<PuzzlePiece>();
            if (p != null)
            {
                // Counts as the same type when its brush matches either the spawn config's brush
                // or this piece's own brush.
                bool isSameBlockerType = (p.PersistentState.BrushName == _puzzlePieceConfig.BrushName) || (p.PersistentState.BrushName == PPiece.PersistentState.BrushName);
                if (isSameBlockerType)
                {
                    //count for closeby
                    placedPieces.Add(newPos);

                    if (_maxPieces > 0)
                    {
                        if (placedPieces.Count >= _maxPieces)
                        {
                            return;
                        }
                    }
                    //check if there are closeby free places
                    foreach (Vector2 dir in _searchDirections)
                    {
                        //Just start for all 8 neighbors
                        Vector2 cellPos = newPos + (dir * _stepWidth);

                        if (!processedPieces.Contains(cellPos)
                            && cellPos.y < 5)
                        {
                            processedPieces.Add(cellPos);
                            workingQueue.Enqueue(cellPos);
                            offsetQueue.Enqueue(dir);
                        }
                    }
                }
            }
        }

        private void FillSpaceWithSpawn(PuzzlePieceConfig config, Vector2 newPos, Vector2 moveDir)
        {
            //set hitpoints
            var buildService = ServiceLocator.Get<IPuzzlePieceBuilderService>();

            //set the hp of the destroyOnLastHit modifier to that of the parent's remaining hitpoints
            foreach (var modifierConfig in config.ModifierConfigs)
            {
                // The value is written into the config objects themselves before the spawn, so the
                // new piece starts with this piece's remaining hitpoints.
                if (modifierConfig.Type == ModifierType.DestroyOnLastHit)
                {
                    var dolhConfig = modifierConfig as DestroyOnLastHitModifierConfig;
                    dolhConfig.Hitpoints = PPiece.HitpointsRemaing();
                }
            }

            PuzzlePiece p = buildService.SpawnPuzzlePiece(config) as PuzzlePiece;
            // The direction is scaled by the step width so the slide covers one cell.
            StartExpandPiece(p, newPos, moveDir * _stepWidth);
        }

    }
}
