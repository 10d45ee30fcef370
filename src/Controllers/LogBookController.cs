using MiriRo.Helpers;
using MiriRo.Models;

namespace MiriRo.Controllers
{
    public static class LogBookController
    {
    }
}
