/*
 * Holds the eid, uid and user id that purchase assistants share; the constructor only copies them
 * into protected fields for subclasses.
 */
namespace renrevan.Comercial{
    abstract class BaseAsistenteCompras
    {
        protected string eid;
        protected string uid;
        protected int idUsuarioActual;

        public BaseAsistenteCompras(int idUsuarioActual,string eid, string uid)
        {
            this.eid = eid;
            this.uid = uid;
            this.idUsuarioActual = idUsuarioActual;
        }

    }
}
