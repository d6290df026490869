/*
 * Stores the current user id and the eid and uid strings for the derived update classes. This
 * constructor takes eid before uid, while both derived constructors take uid first.
 */
namespace renrevan.Actualizacion
{
    public abstract class BaseActualizacion
    {
        protected string a_str_eid;
        protected string a_str_uid;
        protected int a_str_idUsuarioActual;

        public BaseActualizacion(int idUsuarioActual, string eid, string uid)
        {
            a_str_eid = eid;
            a_str_uid = uid;
            a_str_idUsuarioActual = idUsuarioActual;
        }
    }
}
