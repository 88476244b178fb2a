/*
 * Groups four nullable string filter values with no logic of its own.
 */
namespace SysaVo.Models
{
    public class ClientFilter
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string City { get; set; }
        public string PhoneNumber { get; set; }
    }
}
