<%@ Page Language="C#" Inherits="DALTEDOR.TiffViewer.Layouts.DALTEDOR.TiffViewer.ShowAttachmentPage, DALTEDOR.TiffViewer" %>
