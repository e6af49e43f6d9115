/*
 * Subscribes to and unsubscribes from a room's entity-destroyed event; the handler receives each
 * destroyed entity but has an empty body.
 */
using UnityEngine;

public class StatsObserver : Controller
{
	#region Init Methods

	public void setRoom(Room p_room)
	{
		p_room.OnRoomDestroyedEntity += OnEntityDestroyed;
	}

	public void removeRoom(Room p_room)
	{
		p_room.OnRoomDestroyedEntity -= OnEntityDestroyed;
	}

	#endregion

	#region Delegate Methods

	private void OnEntityDestroyed(Entity p_entity)
	{
	}

    #endregion
}
