/*
 * Scene singleton that holds citizen and traffic prefabs and the shared waypoint tags. It keeps a
 * list of district detectors and forwards the mission flag from QuestManager's QuestStart event to
 * each one.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mayor : MonoBehaviour
{

	public static Mayor Instance;

    public const int DistPopulationDensity = 5;

    public static string TrafficWaypointsTag = "TrafficWaypoint";
    public static string WaypointsTag = "Waypoint";

    public static float EntitySpawnDelay
    {
        // Random.Range with ints excludes the upper bound, so this yields an integer from 2 (5 -
        // 3) to 7 (5 + 2).
        get { return 5 + Random.Range(-3, 3); }
    }

    public GameObject[] CitizenPrefabs;
    public GameObject[] TrafficPrefabs;
	public GameObject AidsParticleEffect;
	public GameObject HidObjParticleEffect;
	public GameObject MoneyPrefab;

    private List<DistrictDetector> _districtDetectorsList = new List<DistrictDetector>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
		// Needs QuestManager.Instance to exist by Start; OnDestroy removes the handler.
		QuestManager.Instance.QuestStart += OnMisson;
    }

    public void AddDistrictDetector(DistrictDetector detector)
    {
        // Duplicates are ignored so each detector is notified once per event.
        if (_districtDetectorsList.Contains(detector)) return;
        _districtDetectorsList.Add(detector);
    }

	void OnMisson(bool mission)
	{
		foreach (DistrictDetector detector in _districtDetectorsList)
		{
			detector.OnMission(mission);
		}
	}

	void OnDestroy()
	{
		// Skips unsubscribing when the QuestManager is already gone.
		if (!QuestManager.Instance)
			return;
		QuestManager.Instance.QuestStart -= OnMisson;
	}
	
}
