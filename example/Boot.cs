using System;
using System.IO;
using Managers;
using Modules;
using Ralleria.Defaults;
using UnityEngine;
using static Example.Placeholders;
using Module = Modules.Module;

namespace Example
{
    /// <summary>
    /// Starts the game as the Unity player would: project settings, the persistent hub of the first
    /// scene, the scenes and prefabs, then the start menu.
    /// </summary>
    public static class Boot
    {
        /// <summary>
        /// Unity's script execution order (project settings), earliest first: the hub wakes and starts
        /// before the scene scripts that read it; audio before preferences, preferences (which load the
        /// language) before the canvas, the stages and everything else.
        /// </summary>
        static readonly Type[][] executionOrder =
        {
            new[] { typeof(Manager) },
            new[] { typeof(Module) },
            new[] { typeof(AudioManager) },
            new[] { typeof(LanguageManager) },
            new[] { typeof(PreferenceManager) },
            new[] { typeof(DebugManager), typeof(SceneManager), typeof(CanvasManager), typeof(GameManager),
                typeof(PoolManager), typeof(NetworkManager), typeof(ParseModule), typeof(ProfileModule),
                typeof(SocialModule), typeof(StageModule) }
        };

        /// <summary>A fresh engine running the start menu; the game saves under persistentDataPath and
        /// checks its connection at networkUrl.</summary>
        public static void Start(string persistentDataPath, string networkUrl)
        {
            Engine.Reset();
            Application.persistentDataPath = persistentDataPath;
            Application.dataPath = Path.Combine(persistentDataPath, "Data");
            for (int i = 0; i < executionOrder.Length; i++)
                foreach (Type script in executionOrder[i])
                    Engine.SetExecutionOrder(script, (i - executionOrder.Length) * 10);
            Scenes.Register();
            Engine.Build(() => Hub(networkUrl));
            Application.LoadLevel(SceneNames.MenuStart.ToString());
            Engine.Run(10);
        }

        /// <summary>The managers and modules, kept across scenes by their own DontDestroyOnLoad.</summary>
        static void Hub(string networkUrl)
        {
            Transform managers = new GameObject("Managers").transform;
            managers.gameObject.AddComponent<Manager>();
            Part<DebugManager>(managers, "DebugManager");
            Part<AudioManager>(managers, "AudioManager").gameObject.AddComponent<AudioSource>();
            Part<LanguageManager>(managers, "LanguageManager");
            Part<PreferenceManager>(managers, "PreferenceManager");
            Part<SceneManager>(managers, "SceneManager");
            CanvasManager canvas = Child(managers, "CanvasManager").AddComponent<CanvasManager>();
            Fill(canvas, Place<UICanvasSwitcher>(canvas, "canvasPopup"));
            Part<GameManager>(managers, "GameManager");
            Part<PoolManager>(managers, "PoolManager");
            Set(Part<NetworkManager>(managers, "NetworkManager"), "url", networkUrl);

            Transform modules = new GameObject("Modules").transform;
            modules.gameObject.AddComponent<Module>();
            Part<ParseModule>(modules, "ParseModule");
            Part<ProfileModule>(modules, "ProfileModule");
            Part<SocialModule>(modules, "SocialModule");
            Part<StageModule>(modules, "StageModule");
        }
    }
}
