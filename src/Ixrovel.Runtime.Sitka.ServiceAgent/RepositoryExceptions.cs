/*
 * Exceptions the Repository throws in place of a service FaultException, one for each operation.
 * Each keeps the fault's message and holds the fault as its inner exception. Search failures also
 * surface as GetException.
 */
using System;

namespace Ixrovel.Runtime.Sitka.ServiceAgent
{
    public class InsertException : Exception
    {
        public InsertException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class GetException : Exception
    {
        public GetException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class UpdateException : Exception
    {
        public UpdateException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class DeleteException : Exception
    {
        public DeleteException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
