/*
 * Exception with a fixed message that carries no data beyond that message.
 */
using System;


namespace Ixnovio.Api.Exceptions
{
    public class ClientRequiresUpdateException : Exception
    {
        public ClientRequiresUpdateException() : base("Client must upgrade!")
        {
        }
    }
}
