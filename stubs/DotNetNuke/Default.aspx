<%-- Stand-in for the DotNetNuke portal page: shows the tab's modules, or the module's edit page with ctl=Edit. --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="DotNetNuke.Modules.SampleMvcModule" %>
<script runat="server">
    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        if (Request.QueryString["ctl"] == "Edit")
            ContentPane.Controls.Add(new EditControl());
        else
        {
            ContentPane.Controls.Add(new ViewControl());
            ContentPane.Controls.Add(new SingleViewControl());
        }
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Portal</title></head>
<body>
<asp:PlaceHolder ID="ContentPane" runat="server" />
</body>
</html>
