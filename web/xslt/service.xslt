<?xml version="1.0" encoding="utf-8"?>
<!-- Describes a service of web.config (LANG=XSLT): its atoms with their parameters; "atom" picks one. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:param name="service" />
  <xsl:param name="atom" />
  <xsl:template match="/">
    <xsl:for-each select="configuration/BriteZaConfiguration/serviceProviders/add[@name = $service]">
      <html><body><h1><xsl:value-of select="@name" />: <xsl:value-of select="@description" /></h1><ul>
        <xsl:for-each select="atoms/add[$atom = '' or @name = $atom]">
          <li><xsl:value-of select="@name" /> (<xsl:for-each select="parameters/add"><xsl:value-of select="@name" /><xsl:if test="position() != last()">, </xsl:if></xsl:for-each>)</li>
        </xsl:for-each>
      </ul></body></html>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
