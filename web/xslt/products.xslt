<?xml version="1.0" encoding="utf-8"?>
<!-- Turns the REST answer of the Catalog atom into an HTML list. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/Result">
    <html><body><h1><xsl:value-of select="@Atom" /></h1><ul>
      <xsl:for-each select="DataSet/Table/Rows/Row"><li><xsl:value-of select="@name" /> (<xsl:value-of select="@price" />)</li></xsl:for-each>
    </ul></body></html>
  </xsl:template>
</xsl:stylesheet>
