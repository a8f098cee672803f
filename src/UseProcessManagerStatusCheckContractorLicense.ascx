<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Label id="lblLicense" runat="server" Text="The application's contractors must hold the required licenses." />
