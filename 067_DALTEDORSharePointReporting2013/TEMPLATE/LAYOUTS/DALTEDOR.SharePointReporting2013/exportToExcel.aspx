<%@ Page Language="C#" Inherits="DALTEDOR.SharePointReporting2013.exportToExcel, DALTEDOR.SharePointReporting2013" AutoEventWireup="true" %>
<%-- Exports the list given by ?List={ListId} to Excel: Page_Load writes the report to the response. --%>
