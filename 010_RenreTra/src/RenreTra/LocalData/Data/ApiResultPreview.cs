/*
 * Read-only result holding a success flag, an optional generated document and optional preview
 * export objects, all set once by the constructor.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Data;

public class ApiResultPreview
{
    public bool Success { get; }

    public DocumentDto? GeneratedDocument { get; }

    public DocumentExportObjectsDto? PreviewExportObjects { get; }

    public ApiResultPreview(bool success, DocumentDto? generatedDocument, DocumentExportObjectsDto? previewExportObjects)
    {
        this.Success = success;
        this.GeneratedDocument = generatedDocument;
       this.PreviewExportObjects = previewExportObjects;
    }
}
