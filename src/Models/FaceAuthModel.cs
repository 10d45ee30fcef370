/*
 * Pairs an employee ID with a message text for face authentication.
 */
namespace MiriRo.Models
{
    public class FaceAuthModel
    {
        public int EmployeeID { get; set; }

        public string Message { get; set; }
    }
}
