/*
 * Tracks the pieces on the board for queries by other systems: jellies go into one list plus a
 * per-color count, and other pieces into a second list, all fed by the Register and Unregister
 * calls. Dead jellies stay listed until unregistered, so the living queries filter on IsAlive each
 * time they are read. Separately, PieceIsMoving raises IsAnyPieceMoving, and LateUpdate lowers it
 * once SETTLE_TIME_BUFFER seconds pass without another call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace DorlaRia
{
    public class PieceMonitor : MonoBehaviour
    {
        public const float SETTLE_TIME_BUFFER = 0.2f;

        public bool IsAnyPieceMoving { get; private set; }

        private float _elapsedTimeSinceLastMove;
        private Dictionary<PuzzlePieceColor, int> _jellyColourCount = new Dictionary<PuzzlePieceColor, int>();
        private List<IPuzzlePiece> _nonJellyPieces = new List<IPuzzlePiece>(20);
        private List<IPuzzlePiece> _allJellies = new List<IPuzzlePiece>(60);

        public int DeadOrAliveJellyCount
        {
            get { return _allJellies.Count; }
        }

        public int LivingJellyCount
        {
            get { return _allJellies.Count( jelly => jelly.IsAlive ); }
        }

        public IEnumerable<IPuzzlePiece> NonJellyPiecesOnBoard { get { return _nonJellyPieces; } }

        public IEnumerable<IPuzzlePiece> DeadOrAliveJelliesOnBoard { get { return _allJellies; } }

        public IEnumerable<IPuzzlePiece> LivingJelliesOnBoard
        {
            get { return _allJellies == null ? null : _allJellies.Where( jelly => jelly.IsAlive ); }
        }

        public int LivingFatJelliesOnBoard
        {
            // Counts only living jellies of size 4 or more.
            get { return _allJellies.Count( jelly => jelly.IsAlive && jelly.Size > 3 ); }
        }

        public PuzzlePieceColor MostFrequentJellyColorOnBoard
        {
            // Dead jellies still registered are counted too; on a tie the winner depends on the
            // dictionary's enumeration order, and an empty map gives None.
            get { return _jellyColourCount.Count > 0 ? _jellyColourCount.OrderByDescending( kvPair => kvPair.Value ).First().Key : PuzzlePieceColor.None; }
        }

        /// <summary>
        /// Random.Range with ints excludes its upper bound, so the index runs from 0 to Count-1;
        /// callers need at least one jelly registered, as an empty list gives index 0 and the
        /// access throws.
        /// </summary>
        public IPuzzlePiece GetRandomJelly()
        {
            int index = UnityEngine.Random.Range( 0, _allJellies.Count );
            return _allJellies[index];
        }

        public void Reset()
        {
            _allJellies.Clear();
            _nonJellyPieces.Clear();
            _jellyColourCount.Clear();
        }

        public void RegisterJelly( IPuzzlePiece jelly )
        {
            _allJellies.Add( jelly );
            DictionaryUtils.IncreaseValue( _jellyColourCount, jelly.PersistentState.Color, 1 );
        }

        /// <summary>
        /// Each registered jelly must be a PuzzlePiece, as the cast requires. Kinematic bodies are
        /// skipped; the rest get a whole-number sideways speed from -10 to 9 and an upward speed of
        /// 5.
        /// </summary>
        public void Nudge()
        {
            foreach(IPuzzlePiece jelly in _allJellies)
            {
                PuzzlePiece p = (PuzzlePiece)jelly;
                if(!p.Rigidbody.isKinematic)
                {
                    p.Rigidbody.velocity = new Vector2((float)UnityEngine.Random.Range(-10, 10), 5.0f);
                }
            }
        }

        /// <summary>
        /// Counts registered jellies, dead or alive, whose brush name equals the drop's and that
        /// pass the color and modifier checks; a null drop or an empty brush name never counts.
        /// </summary>
        internal int CountDrop( PuzzlePieceConfig drop )
        {
            int count = 0;

            foreach ( IPuzzlePiece jelly in _allJellies )
            {
                string currentBrushName = jelly.PersistentState.BrushName;

                if ( drop != null && !string.IsNullOrEmpty( currentBrushName )
                    && currentBrushName == drop.BrushName
                    && this.CheckIfRightColor( jelly, drop )
                    && this.CheckIfHasModifiers( jelly, drop ) )
                {
                    count++;
                }
            }

            return count;
        }

        private bool CheckIfRightColor( IPuzzlePiece piece, PuzzlePieceConfig required )
        {
            PuzzlePieceColor color = piece.PersistentState.Color;
            // Passes when every bit of the piece's color is set in the required color: required
            // 0b011 and piece 0b010 give 0b010 and pass, while a piece of 0b100 gives 0 and fails.
            return ( required.Color & color ) == color;
        }

        private bool CheckIfHasModifiers( IPuzzlePiece piece, PuzzlePieceConfig required )
        {
            // No required modifiers means any piece passes; otherwise each required type must be
            // present on the piece and active.
            if ( required.ModifierConfigs == null || required.ModifierConfigs.Length < 1 )
            {
                return true;
            }

            foreach ( var requiredModifier in required.ModifierConfigs )
            {
                if ( !( piece.HasModifier( requiredModifier.Type ) && piece.GetModifier( requiredModifier.Type ).Value.IsActive() ) )
                {
                    return false;
                }
            }

            return true;
        }

        public int CountLivingTypeOnBoard( PuzzlePieceType type )
        {
            int count = 0;

            foreach ( var item in _nonJellyPieces )
            {
                if ( item.IsAlive && item.PersistentState.Type == type )
                {
                    count++;
                }
            }

            return count;
        }

        public void UnregisterJelly( IPuzzlePiece jelly ) { 
            _allJellies.Remove( jelly );
            // The color count drops even when the jelly was not in the list, so each call should
            // match one earlier RegisterJelly.
            DictionaryUtils.IncreaseValue( _jellyColourCount, jelly.PersistentState.Color, -1 );
        }

        public void RegisterNonJellyPiece( IPuzzlePiece piece ) { _nonJellyPieces.Add( piece ); }

        public void UnregisterNonJellyPiece( IPuzzlePiece piece ) { _nonJellyPieces.Remove( piece ); }

        public void DespawnAllSilently()
        {
            // Copies both lists before despawning, so the loop is unaffected if despawning changes
            // them; Reset then empties whatever remains.
            List<IPuzzlePiece> allPieces = DeadOrAliveJelliesOnBoard.ToList();
            allPieces.AddRange(NonJellyPiecesOnBoard.ToList());

            foreach(var item in allPieces)
            {
                item.DespawnSilently();
            }

            Reset();
        }

        public void PieceIsMoving( PuzzlePiece piece )
        {
            IsAnyPieceMoving = true;
            _elapsedTimeSinceLastMove = 0.0f;
        }

        void LateUpdate()
        {
            if ( IsAnyPieceMoving )
            {
                _elapsedTimeSinceLastMove += Time.deltaTime;
                // After the last PieceIsMoving call, frames of 0.1, 0.1 and 0.05 seconds sum to
                // 0.25, which exceeds 0.2 and clears the flag; any call in between restarts the
                // count.
                if ( _elapsedTimeSinceLastMove > SETTLE_TIME_BUFFER )
                {
                    IsAnyPieceMoving = false;
                    _elapsedTimeSinceLastMove = 0f;
                }
            }
        }

    }
}
