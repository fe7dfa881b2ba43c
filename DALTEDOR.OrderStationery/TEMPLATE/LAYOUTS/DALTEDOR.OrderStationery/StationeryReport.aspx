<%@ Page Language="C#" Inherits="DALTEDOR.OrderStationery.Layouts.StationeryReport, DALTEDOR.OrderStationery" %>
