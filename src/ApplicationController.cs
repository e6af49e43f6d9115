using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The first scene's object. Every controller is a component of its own GameObject; it starts them in
/// the order their code needs: initialize on all, then onApplicationAwake (DataController loads the
/// player's data there), then onApplicationStart, with StateController last because it enters LOADING.
/// </summary>
public class ApplicationController : Singleton<ApplicationController>
{
	private static readonly Type[] CONTROLLERS =
	{
		typeof(DataController), typeof(ViewController), typeof(GameScreen), typeof(PrefabController),
		typeof(DarkOverlayController), typeof(EconomyController), typeof(EffectsController), typeof(GameController),
		typeof(EntityController), typeof(TimeController), typeof(IAPController), typeof(NotificationController),
		typeof(ShareController), typeof(AchievementsController), typeof(DailyChallengeController),
		typeof(LoginBonusController), typeof(StatsObserver), typeof(StateController)
	};

	/// <summary>Objects the first scene held beside the controllers, found later with FindObjectOfType.</summary>
	private static readonly string[] SCENE_OBJECTS = { "DialogueMenu" };

	private List<Controller> m_controllers;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);

		m_controllers = new List<Controller>();
		foreach (Type type in CONTROLLERS)
		{
			Controller controller = (Controller)(GetComponent(type) ?? gameObject.AddComponent(type));
			m_controllers.Add(controller);
		}
		// The first scene's store is open for purchases (IAPItem refuses every item on iOS without it).
		getController<IAPController>().purchasesEnabled = true;

		foreach (Controller controller in m_controllers)
		{
			controller.initialize();
		}
		foreach (Controller controller in m_controllers)
		{
			controller.onApplicationAwake();
		}
	}

	void Start()
	{
		foreach (string sceneObject in SCENE_OBJECTS)
		{
			GameObject instance = Instantiate(Resources.Load<GameObject>(sceneObject));
			instance.name = sceneObject;
			DontDestroyOnLoad(instance);
		}

		foreach (Controller controller in m_controllers)
		{
			controller.onApplicationStart();
		}
	}

	void OnApplicationQuit()
	{
		foreach (Controller controller in m_controllers)
		{
			controller.onApplicationClose();
		}
	}

	public T getController<T>() where T : Component
	{
		return GetComponent<T>();
	}

	public void quitGame()
	{
		Application.Quit();
	}
}
