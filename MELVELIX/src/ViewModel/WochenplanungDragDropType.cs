/*
 * Four members valued 0 to 3; AddMitarbeiter is the default value.
 */
namespace MELVELIX.ViewModel
{
    public enum WochenplanungDragDropType
    {
        AddMitarbeiter,
        RemoveMitarbeiter,
        AddFahrzeug,
        RemoveFahrzeug
    }
}
