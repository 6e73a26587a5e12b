/*
 * Codes the services place in RemoteMethodResult.ErrorCode. CommonServiceController checks for
 * AccountNotFound, and Susscess matches the zero success code.
 */
using System.Runtime.Serialization;


namespace ElveVan
{
    [DataContract]
    public enum ResponseCodeEnum
    {
        [EnumMember]
        Susscess = 0,
        [EnumMember]
        ServiceNotAvailable = 100,
        [EnumMember]
        AccountNotFound = 102,
        [EnumMember]
        NotFound = 200,
        [EnumMember]
        InvalidInput = 201,
        [EnumMember]
        ServerError = 202,
        [EnumMember]
        Unknown = 203
    }
}
