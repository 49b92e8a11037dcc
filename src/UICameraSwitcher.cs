using System;
using UnityEngine;

/// <summary>
/// Moves the main menu camera to the view of the open menu. The camera is CameraDrag's, so each
/// move goes through CameraDrag.SetFirstPosition, which also re-bases the drag orbit there.
/// </summary>
public class UICameraSwitcher : MonoBehaviour
{
    public enum Setting
    {
        Zero,
        Garage,
        TeamRoom
    }

    /// <summary>
    /// A camera view: local position and euler angles of the camera, and the height of its pivot.
    /// </summary>
    [Serializable]
    public class Preset
    {
        public Vector3 position;
        public Vector3 rotation;
        public float height;
    }

    [SerializeField]
    private CameraDrag cameraDrag;
    [SerializeField]
    private Preset zero = new Preset { position = new Vector3(0f, 1.5f, -4.5f), rotation = new Vector3(10f, 0f, 0f), height = 1f };
    [SerializeField]
    private Preset garage = new Preset { position = new Vector3(0f, 1f, -3f), rotation = new Vector3(5f, -20f, 0f), height = 0.6f };
    [SerializeField]
    private Preset teamRoom = new Preset { position = new Vector3(0f, 1.4f, -2.5f), rotation = new Vector3(5f, 20f, 0f), height = 1.2f };

    public void SetPosition(Setting setting)
    {
        Preset preset = zero;
        if (setting == Setting.Garage)
        {
            preset = garage;
        }
        else if (setting == Setting.TeamRoom)
        {
            preset = teamRoom;
        }
        cameraDrag.SetFirstPosition(preset.position, preset.rotation, preset.height);
    }
}
