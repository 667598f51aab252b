/*
 * Request priority, ordered from Low (1) to Urgent (4).
 */
namespace Melteria.Masterdata.Enums;

public enum Priority
{
    Low = 1,
    Medium = 2,
    High = 3,
    Urgent = 4
}
