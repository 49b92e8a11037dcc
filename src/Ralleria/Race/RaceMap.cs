/*
 * Draws a minimap. Start picks the current track's layout, sets the map image and works out a
 * world-to-map scale, then creates one UI marker per RaceId under panelMap. Update moves each
 * marker every frame, placing it relative to mapZero according to its rider's world x and z.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


namespace Ralleria.Race
{
    /// <summary>
    /// Per-track map layout: the map image name, the local positions of the origin and scale
    /// reference markers, and the world distance that the reference spans.
    /// </summary>
    [Serializable]
    public class TrackDetails
    {
        public string spriteName;
        public Vector2 mapZero;
        public Vector2 mapScaleDistance;
        public float worldScaleDistance;
    }

    public class RaceMarkerId
    {
        public RectTransform rectTransform;
        public RaceId raceId;
    }

	public class RaceMap : MonoBehaviour
	{
        [Header("Track Details")]
        public TrackDetails[] trackDetails;

        [Header("Scale Objects")]
        public RectTransform mapZero;
        public RectTransform mapScaleDistance;
        public float worldScaleDistance;

        [Header("UI")]
        public RectTransform panelMap;
        public RectTransform panelTrack;
        public GameObject raceMarker;

        private List<RaceId> racers;
        private List<RaceMarkerId> markers;
        private float scale;

        void Start()
        {
            racers = FindObjectsOfType<RaceId>().ToList();
            markers = new List<RaceMarkerId>();

            CreateScale();
            CreateMarkers();
        }

        void CreateScale()
        {
            int scaleIndex = 0;

            // Track details are picked by index: 1 and 2 for the two named locations, 0 for any
            // other track, so trackDetails needs at least three entries.
            if (Modules.Module.Stages.Data.CurrentTrack == Defaults.TrackLocation.Indonesia)
                scaleIndex = 1;
            else if (Modules.Module.Stages.Data.CurrentTrack == Defaults.TrackLocation.Japan)
                scaleIndex = 2;

            mapZero.localPosition = trackDetails[scaleIndex].mapZero;
            mapScaleDistance.localPosition = trackDetails[scaleIndex].mapScaleDistance;
            worldScaleDistance = trackDetails[scaleIndex].worldScaleDistance;
            panelTrack.GetComponent<Image>().sprite = Resources.Load<Sprite>("Race/" + trackDetails[scaleIndex].spriteName);

            // Map units per world unit, taken from the x gap between the two reference markers.
            // For example, markers at x 0 and 200 with a world distance of 1000 give 0.2.
            scale = Mathf.Abs(mapScaleDistance.localPosition.x - mapZero.localPosition.x) / Mathf.Abs(worldScaleDistance);
        }

        void CreateMarkers()
        {
            /* Set player last - which will handle the marker sprite */
            RaceId player = null;
            GameObject spawn;

            // Droid markers are created in this loop. The player marker is deferred, so it is
            // parented last and, as a later sibling, draws above the others. If several racers are
            // tagged Player, only the last one found gets a marker.
            for (int i = 0; i < racers.Count; i++)
            {
                if (racers[i].IsPlayer)
                {
                    player = racers[i];
                    spawn = null;
                }
                else
                {
                    spawn = (GameObject)Instantiate(raceMarker, racers[i].transform.position, Quaternion.identity);
                }

                if (spawn != null)
                {
                    Managers.Manager.Debug.Display("Adding droid marker...");
                    RaceMarkerId m = new RaceMarkerId();
                    m.rectTransform = spawn.GetComponent<RectTransform>();
                    m.raceId = racers[i];
                    m.rectTransform.SetParent(panelMap);
                    markers.Add(m);
                }
            }

            if (player != null)
            {
                spawn = (GameObject)Instantiate(raceMarker, player.transform.position, Quaternion.identity);
                Sprite markerSprite = Resources.Load<Sprite>("Race/markerPlayer");
                spawn.GetComponent<Image>().sprite = markerSprite;

                Managers.Manager.Debug.Display("Adding player marker...");

                RaceMarkerId m = new RaceMarkerId();
                m.rectTransform = spawn.GetComponent<RectTransform>();
                m.raceId = player;
                m.rectTransform.SetParent(panelMap);
                markers.Add(m);
            }
        }

        void Update()
        {
            for (int i = 0; i < markers.Count; i++)
            {
                /* Note that x and z are flipped. */
                Vector3 enginePosition = new Vector3(-markers[i].raceId.transform.position.x, -markers[i].raceId.transform.position.z, 0);
                // With scale 0.2, a rider at world x 100, z 50 is placed at mapZero plus (-20,
                // -10).
                markers[i].rectTransform.localPosition = (mapZero.localPosition + enginePosition*scale);
            }
        }
    }
}
