/*
 * Brush component that carries an allowed brush type and a puzzle piece config, and refreshes its
 * sprite on Start. Because of ExecuteInEditMode, Start also runs inside the editor, not only
 * during play.
 */
using FullInspector;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DorlaRia
{
    [ExecuteInEditMode]
    [fiInspectorOnly]
    public class ObstacleBrush : BaseBehavior
    {
        public const string MUST_MERGE_LABEL		= "MM";
		
        [SerializeField]
        [HideInInspector]
        public bool locked							= false;
        [SerializeField]
        public BrushType allowed;
		
        [SerializeField]
        public PuzzlePieceConfig PuzzlePieceConfig;

	    private static Color[] COLOR_ARRAY = new Color[6]{Color.black,Color.blue,Color.green,Color.red,Color.yellow,Color.magenta};

	    private void Start()
		{
            UpdateSprite();
		}

        public void UpdateSprite()
		{

			
		}

        void OnDrawGizmos()
		{
			
		}
    }
}
