using UnityEngine;

public interface IFollower {
    //represent the tag of the follower
    string id  { get; }
    //reference object the follower relies on
    UnityEngine.Object reference { get; }
    //absolute world position for the follower to be followed
    Vector2 pos { get; set; }
    /// <summary>
    /// Paired with hasFollowObjectiveBeenReached, which reports the same reached state.
    /// </summary>
    void followObjectiveReached();
    bool hasFollowObjectiveBeenReached();
}
