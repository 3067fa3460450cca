/*
 * Records which tutorials are finished as an array of names. The array grows by one per new name,
 * and null stands for none finished.
 */
using System;

namespace DorlaRia
{

public class TutorialStateModel
{
    public string[] FinishedByName = null;

    public TutorialStateModel()
    {
    }

    /// <summary>
    /// Copies the array so the two models don't share it; a null array stays null.
    /// </summary>
    public TutorialStateModel(TutorialStateModel other)
    {
        if(other.FinishedByName != null)
        {
            FinishedByName = new string[other.FinishedByName.Length];
            Array.Copy(other.FinishedByName, FinishedByName, other.FinishedByName.Length);
        }
    }

    public static TutorialStateModel MergeStates(TutorialStateModel myState, TutorialStateModel theirState)
    {
        // Don't see the need to implement a merge, keep the current state always
        return myState;
    }

    public bool IsTutorialFinished(string name)
    {
        if(FinishedByName != null)
        {
            // Linear scan with ordinal string equality; a null name matches only a null entry.
            for(int i = 0; i < FinishedByName.Length; ++i)
            {
                if (FinishedByName[i] == name)
                    return true;
            }
        }

        return false;
    }

    public void MarkTutorialFinished(string name)
    {
        // Skipping known names keeps each name in the array at most once.
        if(IsTutorialFinished(name))
            return;

        if(FinishedByName != null)
        {
            var newArr = new string[FinishedByName.Length + 1];
            FinishedByName.CopyTo(newArr, 0);
            newArr[newArr.Length - 1] = name;
            FinishedByName = newArr;
        }
        else
        {
            FinishedByName = new string[] { name };
        }
    }

    public void ClearTutorialsFinished()
    {
        // Resets to the same null state that a new model starts with.
        FinishedByName = null;
    }
}

}// namespace DorlaRia
