/*
 * Request kinds: incident, service request or change request.
 */
namespace Melteria.Masterdata.Enums;

public enum RequestTypeEnum
{
    Incident = 1,
    ServiceRequest = 2,
    ChangeRequest = 3
}
