/*
 * Loads scenes by passing an enum value's name to Unity. The async path takes two steps:
 * SetSceneAsync records the target and shows the loading scene, then LoadNextScene starts the
 * background load, whose progress LoadingProgress reports.
 */
using UnityEngine;
using System.Collections;
using Ralleria.Defaults;

namespace Managers{

	public class SceneManager : MonoBehaviour {

		private SceneNames nextSceneToLoad;

		private SceneNames currentScene = SceneNames.MenuStart;

		private AsyncOperation async = new AsyncOperation();
		public float LoadingProgress {get{return async.progress;}}

		public void SetScene(SceneNames scene){
			currentScene = scene;
			Application.LoadLevel(scene.ToString());
		}

		public void SetSceneAsync(SceneNames scene){

			currentScene = SceneNames.MenuLoading;
			nextSceneToLoad = scene;

			Application.LoadLevel(SceneNames.MenuLoading.ToString());

		}

		public void LoadNextScene(){

			// Returns when no target is pending, such as after an earlier call has cleared it.
			if (nextSceneToLoad == SceneNames.NotSet) {
				return;
			}

			StartCoroutine( LoadAsync(nextSceneToLoad.ToString() ));

			// Set at once, before the background load finishes, so RestartScene reloads the new
			// target.
			currentScene = nextSceneToLoad;
			nextSceneToLoad = SceneNames.NotSet;

		}

		public void AddScene(SceneNames scene){
			Application.LoadLevelAdditive(scene.ToString());
		}

		public void RestartScene(){

			if (currentScene == SceneNames.NotSet){
				return;
			}

			SetScene(currentScene);
		}


		private IEnumerator LoadAsync(string scene){
			async = Application.LoadLevelAsync(scene);
			yield return async;
		}

	}
}
