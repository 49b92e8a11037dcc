/*
 * Prints a race number onto the bike's plates by building one texture and assigning it as the main
 * texture of the front plate and both rear plates.
 */
using UnityEngine;

public class RaceNumber : MonoBehaviour
{
    public GameObject frontPlate;
    public GameObject rearPlateLeft;
    public GameObject rearPlateRight;

    private BikeNumber bikeNumber;

    void Start()
    {
        
    }

    public void SetNumber(int number)
    {
        SetNumber(number.ToString());
    }

    public void SetNumber(string number)
    {
        // Each call adds another BikeNumber component to this object.
        bikeNumber = gameObject.AddComponent<BikeNumber>();

        Texture2D t = bikeNumber.CreateNumberTexture(number);

        frontPlate.renderer.material.SetTexture("_MainTex", t);
        rearPlateLeft.renderer.material.SetTexture("_MainTex", t);
        rearPlateRight.renderer.material.SetTexture("_MainTex", t);
    }
}
