/*
 * Callback that receives a new vacancy count as an int.
 */
namespace Ixnovio.Mobile.Bridge {
    public delegate void VacanciesEventHandler(int newCount);
}
