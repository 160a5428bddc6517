/*
 * Selects showing a list as rows or as a grid; the values start at one, so zero matches neither.
 */
namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public enum ListPresentationMode
    {
        ListView = 1,
        GridView = 2
    }
}
