/*
 * Walks through every level asset under the level definitions path and saves a PNG of each to a
 * JP-Screenshots folder on the desktop. Each level runs as a chain of scheduled steps.
 * StartScreenshots loads the level and schedules TakeScreenShot, which captures the screen and
 * schedules QuitLevel. QuitLevel loads the meta game and, except after the last level, hands
 * control to onMetaLoad, which advances levelNumber and starts again. levelNumber is the shared
 * cursor into levels, and StartShooting must run first to fill outputDir and levels, which needs
 * at least one asset.
 */
using UnityEngine;
using System;
using System.IO;

namespace DorlaRia
{
    public class ScreenShooter : MonoBehaviour
    {
        UnityEngine.Object[] levels;
        string outputDir;
        int levelNumber = 0;

        public void StartShooting()
        {
            Debug.Log("StartShooting");
            outputDir = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/JP-Screenshots/";
            if (!Directory.Exists(outputDir))
                Directory.CreateDirectory(outputDir);
            levels = Resources.LoadAll(ResourceLocator.LEVEL_DEFINITIONS_PATH);
            ServiceLocator.Get<IScheduler>().ScheduleAction(StartScreenshots, 2);
        }

        public void StartScreenshots()
        {
            Debug.Log("StartScreenshots");
            ServiceLocator.Get<IScheduler>().ScheduleAction(TakeScreenShot, 5);

            // The flag is raised only around the LoadLevelForDefinition call and lowered right
            // after.
            API.LifeCycle.PlayingGameSceneOnly = true;

            ServiceLocator.Get<IConfigService>().LoadLevelForDefinition(levels[levelNumber].name, string.Empty, 1);
            API.LifeCycle.PlayingGameSceneOnly = false;

            API.GamePlay.PrepareLevel(levels[levelNumber].name, new NodePath(), 1);
            API.LifeCycle.LoadInGame();
        }

        private void TakeScreenShot()
        {
            Debug.Log("TakeScreenShot");
            // Files are named after the level asset, so the same level overwrites its earlier
            // shot.
            Application.CaptureScreenshot(outputDir + levels[levelNumber].name + ".png");
            ServiceLocator.Get<IScheduler>().ScheduleAction(QuitLevel, 2);
        }

        void QuitLevel()
        {
            API.GamePlay.QuitLevel();
            Action metaLoaded = onMetaLoad;
            Action<string> errorHandler = (error) =>
                {
                    API.Worlds.ShowWorldInitErrorPopup(error);
                };
            // After the last level the meta game loads as it does for a player, onto the map.
            bool lastLevel = levelNumber == levels.Length - 1;
            API.LifeCycle.LoadMetaGame(errorHandler, null, null, null, lastLevel ? null : metaLoaded);
        }

        void onMetaLoad()
        {
            Debug.Log("onMetaLoad");

            levelNumber++;
            ServiceLocator.Get<IScheduler>().ScheduleAction(StartScreenshots, 1);
        }

    }

}
