namespace BlackHole
{
    /// <summary>A person: walks as a slow car drives, and stops as a car does when a hole pulls it.</summary>
    public class PersonActor : CarActor
    {
        void Awake()
        {
            Speed = 1.5f;
        }
    }
}
