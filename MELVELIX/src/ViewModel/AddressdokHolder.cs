using BDEModel;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// One document filed on an address, shown below the address row.
    /// </summary>
    public class AddressdokHolder : BaseViewModel
    {
        public addressdok AdressDok { get; set; }
        public Adressen Parent { get; set; }
    }
}
