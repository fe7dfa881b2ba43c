<%@ Page Language="C#" Inherits="DALTEDOR.Phones.Layouts.DALTEDOR.Phones.UserPicture, DALTEDOR.Phones" %>
