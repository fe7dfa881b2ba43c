<%@ Page Language="C#" Inherits="DALTEDOR.Agreement.Layouts.DALTEDOR.Agreement.ProcessAgreementRunningResultsPage, DALTEDOR.Agreement" AutoEventWireup="true" %>
<%-- Starts the approval workflow on the items (?List={ListId}&ID=1,2&ProcessID=n) and redirects to its status page. --%>
