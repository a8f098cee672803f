<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Label id="lblApplicationTypes" runat="server" Text="Select an application type, a category or one of their groups in the tree." />
