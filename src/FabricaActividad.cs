/*
 * Static factory returning a new Actividad bound to the given user id and eid.
 */
using System;
using renrevan;
using capadatos;

namespace renrevan
{
    public class FabricaActividad
    {
        public static IActividad f_obj_crearActividad(int id_usuarioActual, String eid)
        {
            return new Actividad(id_usuarioActual, eid);
        }
    }
}
