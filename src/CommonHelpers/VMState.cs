namespace LorreTro.CommonHelpers.CommonData
{
    /// <summary>
    /// The flags switched on for one virtual machine.
    /// </summary>
    public class VMState
    {
        public VMStates States { get; set; }

        public bool IsChecked(VMStates state)
        {
            return (States & state) == state;
        }
    }
}
