namespace Engine
{
    public class SlotMachine
    {
        public bool CanSpin(double amount, User user)
        {
            return default;
        }

        public SlotMachineConfig Config { get; set; }
    }
}
