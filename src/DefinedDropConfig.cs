/*
 * Lists pieces to drop at a given step; a new one starts at step 1 with an empty list.
 */
using FullInspector;
using UnityEngine;

namespace DorlaRia
{
	public class DefinedDropConfig : IValidatable
	{
        public int step;

        [InspectorCollectionRotorzFlags(HideAddButton = true)]
        public PuzzlePieceConfig[] DefinedDrops;

        public DefinedDropConfig()
        {
            this.step = 1;
            this.DefinedDrops = new PuzzlePieceConfig[0];
        }
	}
}
