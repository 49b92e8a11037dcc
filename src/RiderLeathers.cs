using UnityEngine;
using Extensions;
using Ralleria;
using Ralleria.Defaults;
using Managers;
using Modules;

/// <summary>
/// A static version of the rider leather changer
/// to be used at the start of the game
/// </summary>
public class RiderLeathers : MonoBehaviour
{
	[SerializeField]
	private GameObject body;
	[SerializeField]
	private GameObject helmet;

	private void Start()
	{
		// Textures are applied only when Module.Stages is present; otherwise the materials are
		// left as they are.
		if (Module.Stages)
		{
			ChangeLeathers();
		}
	}

	/// <summary>
	/// Same colour-to-texture mapping as CharacterParent.ChangeLeathers, so change both together;
	/// no gear-change event or animator change here.
	/// </summary>
	private void ChangeLeathers()
	{
		string bodyGear;
		string helmetGear;
		
		if (Module.Stages.Data.CurrentRiderColor == RiderColors.Ralleria1)
		{
			bodyGear = "RiderOrange";
			helmetGear = "HelmetRalleria1";
		}
		else if (Module.Stages.Data.CurrentRiderColor == RiderColors.Ralleria2)
		{
			bodyGear = "RiderBlueSilver";
			helmetGear = "HelmetRalleria2";
		}
		else
		{
			bodyGear = "RiderRalleria";
			helmetGear = "HelmetRalleria3";
		}

		// load the texture from the filename based on color settings
		Texture2D texBody = Resources.Load("Character/" + bodyGear,typeof(Texture2D)) as Texture2D;
		Texture2D texHelmet = Resources.Load("Character/" + helmetGear,typeof(Texture2D)) as Texture2D;
			
		if (texBody)
		{
			// apply new materials
			body.renderer.material.SetTexture("_MainTex",texBody);
		}
		else
		{
			Manager.Debug.Display("Couldn't find the rider leathers", MessageType.Error);
		}
		
		if (texHelmet)
		{
			// apply new materials
			helmet.renderer.material.SetTexture("_MainTex",texHelmet);
		}
		else
		{
			Manager.Debug.Display("Couldn't find the rider helmet", MessageType.Error);
		}
	}
}
