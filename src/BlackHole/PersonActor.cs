namespace BlackHole
{
    /// <summary>A person: strolls on as a slow car drives, and stops as a car does when a hole pulls it.</summary>
    public class PersonActor : CarActor
    {
        void Awake()
        {
            Speed = 0.5f;
        }
    }
}
