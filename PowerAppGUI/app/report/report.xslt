<?xml version="1.0" encoding="utf-8"?>
<!-- Report template: turns the report XML that Reporter writes into the HTML report. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes"/>
  <xsl:template match="/Reporter">
    <html>
      <head><title>Test Report</title></head>
      <body>
        <h1>Test Report</h1>
        <xsl:for-each select="Header/HeaderGroups/HeaderGroup">
          <h3><xsl:value-of select="GroupName"/></h3>
          <table border="1">
            <xsl:for-each select="HeaderItems/HeaderItem">
              <tr><td><xsl:value-of select="Name"/></td><td><xsl:value-of select="Value"/></td></tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
        <xsl:for-each select="TestResults/Result">
          <h2><xsl:value-of select="TestName"/></h2>
          <p><xsl:value-of select="TestDescription"/></p>
          <p><xsl:value-of select="TestReference"/></p>
          <xsl:if test="AttributeResults/AttributeResult">
            <table border="1">
              <tr><th>Result</th><th>Value</th></tr>
              <xsl:for-each select="AttributeResults/AttributeResult">
                <tr><td><xsl:value-of select="Name"/></td><td><xsl:value-of select="Value"/></td></tr>
              </xsl:for-each>
            </table>
          </xsl:if>
          <xsl:if test="PassFailResults/PassFailResult">
            <table border="1">
              <tr>
                <xsl:choose>
                  <xsl:when test="PassFailColumns/ColumnInfo">
                    <xsl:for-each select="PassFailColumns/ColumnInfo"><th><xsl:value-of select="ColumnTitle"/></th></xsl:for-each>
                  </xsl:when>
                  <xsl:otherwise><th>Name</th><th>Specification</th><th>Actual</th><th>Margin</th><th>Pass/Fail</th></xsl:otherwise>
                </xsl:choose>
              </tr>
              <xsl:for-each select="PassFailResults/PassFailResult">
                <tr>
                  <td><xsl:value-of select="Name"/></td><td><xsl:value-of select="SpecRange"/></td>
                  <td><xsl:value-of select="ActualValue"/></td><td><xsl:value-of select="Margin"/></td>
                  <td><xsl:value-of select="PassFail"/></td>
                </tr>
              </xsl:for-each>
            </table>
          </xsl:if>
          <xsl:for-each select="WaveformResultImages/ReportImage | MaskResultImages/ReportImage | BarGraphResultImages/ReportImage">
            <p><xsl:value-of select="WaveformName"/><br/><img src="{WaveformImage}" alt="{WaveformName}"/></p>
          </xsl:for-each>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
