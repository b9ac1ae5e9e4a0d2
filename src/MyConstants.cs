/// <summary>
/// Preference keys, and the surgery result that a surgery scene hands back to the hospital scene.
/// </summary>
public class MyConstants {

    public const string IS_FIRST_TIME_APP = "IS_FIRST_TIME_APP";
    public const string KEY_SOUND = "KEY_SOUND";

    // The task whose surgery scene is running; 0 when none.
    public static int task_id;
    public static bool isTaskSuccessful;
}
