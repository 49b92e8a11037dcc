/*
 * Retextures a fixed set of bike parts to match the bike and colour held in the stage data,
 * loading the texture from Resources once at Start. The serialized bike class only decides whether
 * to do this: Any skips it.
 */
using UnityEngine;
using Ralleria;
using Ralleria.Defaults;
using Modules;
using Managers;

public class BikeRaceColors : MonoBehaviour {
	[SerializeField] private BikeClass bike;
	[SerializeField] private GameObject[] bikeParts;

    private string bikeTextureDirectory = "BikeTextures";

	void Start () {
        // Only runs when the Stages module exists; otherwise the parts keep their current
        // material.
        if(Module.Stages) {
            ChangeBikeColor();
        }
	}

    void ChangeBikeColor() {
        // The bike field is only compared with Any; the folder below comes from the stage data's
        // current bike.
        if(bike == Ralleria.Defaults.BikeClass.Any) {
            return;
        }

        string texture;
        string bikeDirectory;

        switch(Modules.Module.Stages.Data.CurrentBike) {
            case Ralleria.Defaults.BikeClass.R25: {
                bikeDirectory = Ralleria.Defaults.BikeTextures.R25_Directory;
                break;
            }
            default: {
                bikeDirectory = Ralleria.Defaults.BikeTextures.Y15_Directory;
                break;
            }
        }

        // Y15_Red maps to Y15_Texture[1] and Y15_Black to [2]; any colour not listed falls back to
        // Y15_Texture[0].
        switch(Modules.Module.Stages.Data.CurrentBikeColor) {
            case Ralleria.Defaults.BikeColors.Y15_Red: {
                texture = Ralleria.Defaults.BikeTextures.Y15_Texture[1];
                break;
            }
            case Ralleria.Defaults.BikeColors.Y15_Black: {
                texture = Ralleria.Defaults.BikeTextures.Y15_Texture[2];
                break;
            }
            case Ralleria.Defaults.BikeColors.R25_Red: {
                texture = Ralleria.Defaults.BikeTextures.R25_Texture[0];
                break;
            }
            case Ralleria.Defaults.BikeColors.R25_Blue: {
                texture = Ralleria.Defaults.BikeTextures.R25_Texture[1];
                break;
            }
            default: {
                texture = Ralleria.Defaults.BikeTextures.Y15_Texture[0];
                break;
            }
        }

        // The path has the form "BikeTextures/<bike folder>/<texture>" under a Resources folder,
        // and the result is null when no matching texture exists.
        Texture2D bikeTexture = (Texture2D) Resources.Load(bikeTextureDirectory + "/" + bikeDirectory + "/" + texture, typeof (Texture2D));

        if(bikeTexture) {
            for(int i = 0; i < bikeParts.Length; i++) {
                // Reading renderer.material gives each renderer its own material instance, so only
                // these parts change.
                bikeParts[i].renderer.material.SetTexture("_MainTex", bikeTexture);
            }
        }
        else {
            UnityEngine.Debug.LogError("Couldn't find the bike texture");
        }
    }
}
