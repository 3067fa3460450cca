/*
 * Shared mutable static settings for map branches; node indices start at NODE_INDEX_OFFSET (1),
 * which node defaults and side-branch lookups both use.
 */
using UnityEngine;

//---------------------------------------------------
//Global Utils
//---------------------------------------------------

public static class BranchUtils {
    public static bool FORCE_LAYOUT_WINDOW_OPEN = false;
    public static string NONE = "None";

    public static int NODE_INDEX_OFFSET = 1;
    public static int MAX_NODE_COUNT = 120;
    public static bool USE_BRANCH_CACHE = true;

}
