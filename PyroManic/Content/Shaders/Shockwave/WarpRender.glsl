// Draws the scene sampled at the offsets read from warpMap.
#ifdef GL_ES
precision highp float;
#endif
uniform sampler2D TextureSampler;
uniform sampler2D warpMapSampler;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
    vec2 uv = vTexCoord0.xy;
    vec2 displacement = texture2D(warpMapSampler, uv).xy;
    gl_FragColor = texture2D(TextureSampler, uv - displacement) * vFrontColor;
}
