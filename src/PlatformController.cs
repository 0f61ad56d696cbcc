/// <summary>
/// A raycast-driven platform; PushPlayer is the one that carries and pushes its passengers.
/// </summary>
public class PlatformController : RaycastController
{
}
