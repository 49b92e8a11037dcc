/*
 * Serializable record linking a bike class to its scene objects.
 */
using UnityEngine;

using Ralleria.Defaults;

[System.Serializable]
public class Bike
{
	public BikeClass bikeClass;
	public GameObject bikeParent;
	public GameObject[] bikeParts;
	public GameObject[] numberPlate;
}
