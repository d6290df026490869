/*
 * Static factory that hides EstadoTipoDocumento behind IEstadoTipoDocumento. The overload without
 * a user builds an instance whose user id stays 0.
 */
using System;

namespace renrevan.Utilitario.Documento
{
    public class FabricaEstadoTipoDocumento
    {

        public static IEstadoTipoDocumento f_obj_obtenerEstadoTipoDocumento( int id_usuarioActual, String eid)
        {
            return new EstadoTipoDocumento(id_usuarioActual, eid);
        }

        public static IEstadoTipoDocumento f_obj_obtenerEstadoTipoDocumento(String eid)
        {
            return new EstadoTipoDocumento(eid);
        }
    }
}
