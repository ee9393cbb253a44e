namespace RenreTra.TransferModels.DTOs;

/// <summary>
/// Objects a document preview was exported from. Only its type is known here: no caller reads a member.
/// </summary>
public class DocumentExportObjectsDto
{
}
