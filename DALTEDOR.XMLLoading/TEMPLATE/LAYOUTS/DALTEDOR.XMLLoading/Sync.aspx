<%@ Page Language="C#" AutoEventWireup="true" Inherits="DALTEDOR.XMLLoading.Layouts.DALTEDOR.XMLLoading.Sync, DALTEDOR.XMLLoading" %>
