/*
 * Keeps a garage display in step with the stage data's current bike and colour. It turns on one of
 * two bike models and retextures that model's parts. Each change method compares the current value
 * with the last one it applied and returns early when they match. Otherwise it raises OnBikeChange
 * and then applies the change. bikes needs at least two entries: index 0 for non-R25 bikes and
 * index 1 for R25. Start applies both settings once.
 */
using UnityEngine;

using Ralleria.Defaults;
using Modules;
using Managers;

public class BikesParent : MonoBehaviour {
    public delegate void BikeChangeEvent();
    public static event BikeChangeEvent OnBikeChange;

    public Bike[] bikes;

    private UISubMenuGarage parent;
    private string bikeTextureDirectory = "BikeTextures";

    /// <summary>
    /// These start at the enums' zero members, so if the stage data already holds those values, the
    /// first call returns early and changes nothing.
    /// </summary>
    private BikeClass previousBikeClass;
    private BikeColors previousBikeColor;

    void Start () {
        ChangeBikeClass();
        ChangeBikeColor();
	}

    public void ChangeBikeClass() {
        if(previousBikeClass == Modules.Module.Stages.Data.CurrentBike) {
            return;
        }
        // Handlers run before the cached value updates and before the models switch.
        PublishEvent();

        previousBikeClass = Modules.Module.Stages.Data.CurrentBike;

        if(Modules.Module.Stages.Data.CurrentBike == BikeClass.R25) {
            bikes[0].bikeParent.SetActive(false);
            bikes[1].bikeParent.SetActive(true);
        }
        else {
           bikes[1].bikeParent.SetActive(false);
            bikes[0].bikeParent.SetActive(true);
        }
    }

    public void ChangeBikeColor() {
        if(previousBikeColor == Modules.Module.Stages.Data.CurrentBikeColor) {
            return;
        }
        PublishEvent();
        
        // The cache updates before the load, so a missing texture is not retried for the same
        // colour.
        previousBikeColor = Modules.Module.Stages.Data.CurrentBikeColor;

        string texture;
        string bikeDirectory;
        // This matches the model enabled in ChangeBikeClass: 1 for R25, 0 for any other class.
        int bikeIndex = 0;

        switch(Modules.Module.Stages.Data.CurrentBike) {
            case Ralleria.Defaults.BikeClass.R25: {
                bikeDirectory = Ralleria.Defaults.BikeTextures.R25_Directory;
                bikeIndex = 1;
                break;
            }
            default: {
                bikeDirectory = Ralleria.Defaults.BikeTextures.Y15_Directory;
                bikeIndex = 0;
                break;
            }
        }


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

        Texture2D bikeTexture = (Texture2D) Resources.Load(bikeTextureDirectory + "/" + bikeDirectory + "/" + texture, typeof (Texture2D));

        if(bikeTexture) {
            // Only the parts of the selected model are retextured.
            for(int i = 0; i < bikes[bikeIndex].bikeParts.Length; i++) {
               bikes[bikeIndex].bikeParts[i].renderer.material.SetTexture("_MainTex", bikeTexture);
            }
        }
        else {
            Managers.Manager.Debug.Display("Couldn't find the bike texture", Extensions.MessageType.Error);
        }
    }

    private void PublishEvent() {
        // With no subscribers the event is null, and the check skips the call.
        if(OnBikeChange != null) {
            OnBikeChange();
        }
    }
}
