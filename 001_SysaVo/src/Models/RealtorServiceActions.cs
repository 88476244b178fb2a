/*
 * Builds the list of realtor service actions a user may take from a permissions JObject.
 */
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

namespace SysaVo.Models
{
    public class RealtorServiceActions
    {
        public int Id { get; set; }
        public string Text { get; set; }

        /// <summary>
        /// Each of the four permission keys must be present and hold a bool. Every true flag adds
        /// one action with a fixed, non-contiguous Id, in the order 3, 6, 7, 8. With only "alterar"
        /// and "finalizar" true, the result is Dados da ordem (7) followed by Finalizar ordem (8);
        /// with no flag true, the list is empty.
        /// </summary>
        public static List<RealtorServiceActions> LoadList( JObject permissions )
        {
            var list = new List<RealtorServiceActions>();

            if ((bool)permissions["exibir_cliente"])
            {
                list.Add(new RealtorServiceActions()
                {
                    Id = 3,
                    Text = "Dados do cliente"
                });
            }

            if ((bool)permissions["exibir_corretor"])
            {
                list.Add(new RealtorServiceActions()
                {
                    Id = 6,
                    Text = "Corretores"
                });
            }

            if ((bool)permissions["alterar"])
            {
                list.Add(new RealtorServiceActions()
                {
                    Id = 7,
                    Text = "Dados da ordem"
                });
            }

            if ((bool)permissions["finalizar"])
            {
                list.Add(new RealtorServiceActions()
                {
                    Id = 8,
                    Text = "Finalizar ordem"
                });
            }
            
            return list;
        }
    }
}
