/*
 * Holds an immutable snapshot of one mission's progress. Id joins the mission type with the name
 * node's branch and index, and NodePath is rebuilt from the highlight node's id. Progress is
 * clamped to 1 and is 0 when the target is 0; for example, 12 of 30 gives 0.4 and 45 of 30 gives
 * 1.
 */
using UnityEngine;

namespace DorlaRia
{
	public struct MissionState
	{
		public readonly string Id;
		public readonly int TargetAmount;
		public readonly int CurrentAmount;
		public readonly NodePath NodePath;
		public readonly MissionDefinition Definition;
		
		public MissionState(NodePath nameNodePath, NodePath highlightNodePath, MissionDefinition definition, int targetAmount, int currentAmount)
		{
			NodePath = NodePath.NameToFullNodePath(highlightNodePath.ToId());
			Definition = definition;
			TargetAmount = targetAmount;
			CurrentAmount = currentAmount;
			Id = string.Format("{0}_{1}_{2}", definition.Type, nameNodePath.BranchName, nameNodePath.Index);
		}

		public MissionType Type
		{
			get { return Definition.Type; }
		}
		
		public bool IsComplete
		{
			get { return CurrentAmount >= TargetAmount; }
		}
		
		public float Progress
		{
			get { return TargetAmount == 0 ? 0 : Mathf.Min(1.0f, CurrentAmount / (float)TargetAmount); }
		}
		
		public override string ToString()
		{
			return string.Format("[MissionState: Id: {0}  IsComplete={1}]", Id, IsComplete);
		}
	}
}
