using Telerik.Windows.Controls;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Staff planning status, combining presence with no, one or several assignments.
    /// </summary>
    internal enum MaStatus
    {
        anwesend_nicht_eingeplant,      // Anwesend und nicht eingeplant
        abwesend_nicht_eingeplant,      // Abwesend und nicht eingeplant
        anwesend_einmal_eingeplant,     // Anwesend und einmal eingeplant
        abwesend_einmal_eingeplant,     // Abwesend und einmal eingeplant
        anwesend_mehrmals_eingeplant,   // Anwesend und mehrmals eingeplant
        abwesend_mehrmals_eingeplant    // Abwesend und mehrmals eingeplant
    }
}
