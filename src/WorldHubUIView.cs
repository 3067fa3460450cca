using System;
using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// World hub (scene WorldHubUI): one page per WorldConfig in a paginated scroll view, each with
    /// the world's miniature when the scene has one. A page's button travels to its world.
    /// </summary>
    public class WorldHubUIView : AnimatedView
    {
        public Pagination Pagination;
        /// <summary>
        /// Hidden template that the pages are copied from.
        /// </summary>
        public WorldHubPage PageTemplate;
        /// <summary>
        /// Miniatures by world: entry 0 belongs to world 1.
        /// </summary>
        public List<MiniWorldView> MiniWorlds;

        private readonly List<WorldHubPage> _pages = new List<WorldHubPage>();
        private bool _buttonPressed;

        public override void Show(object param, Action onShow)
        {
            // A null param keeps the previous pages.
            if (param != null)
            {
                Setup((WorldHubUIViewConfig)param);
            }

            base.Show(param, onShow);
        }

        public override void Activate()
        {
            base.Activate();

            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_IN, 1.0f, AudioConfig.UI_SLIDE_DELAY);
            _buttonPressed = false;
        }

        public override void Hide(Action onHide)
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT, 1.0f, AudioConfig.UI_SLIDE_DELAY);

            base.Hide(onHide);
        }

        /// <summary>
        /// Pagination can only add pages, so pages made by an earlier showing are set up again and
        /// only missing ones are added. The current world's page is shown first.
        /// </summary>
        private void Setup(WorldHubUIViewConfig config)
        {
            PageTemplate.gameObject.SetActive(false);

            for (int i = 0; i < config.WorldConfigs.Count; i++)
            {
                if (i >= _pages.Count)
                {
                    _pages.Add(CreatePage(config.WorldConfigs[i]));
                }
                _pages[i].Setup(config.WorldConfigs[i], Pagination);
            }

            int currentWorld = ServiceLocator.Get<IPlayerStateService>().LastPlayedWorldID;
            Pagination.ScrollToPageNoAnimation(currentWorld - 1);
        }

        private WorldHubPage CreatePage(WorldConfig worldConfig)
        {
            WorldHubPage page = Instantiate(PageTemplate);
            page.transform.SetParent(PageTemplate.transform.parent, false);
            page.gameObject.SetActive(true);
            Pagination.AddPage(page.PageTransform);

            int miniWorldIndex = worldConfig.Index - 1;
            if (miniWorldIndex < MiniWorlds.Count)
            {
                page.AddMiniature(MiniWorlds[miniWorldIndex]);
            }

            page.Button.onClick.AddListener(() => OnWorldButtonPressed(page.WorldIndex));
            return page;
        }

        /// <summary>
        /// Closes the hub, then loads the page's world. Picking the current world only closes it.
        /// </summary>
        public void OnWorldButtonPressed(int worldIndex)
        {
            if (_buttonPressed)
            {
                return;
            }

            _buttonPressed = true;
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_PLAY);
            MSService.Pop(false, () => API.Worlds.TryLoadWorldOrShowErrorPopup(worldIndex, -1, null, null, null));
        }
    }
}
