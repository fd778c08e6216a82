// Adds a ring of displacement around center, of radius growth and strength mag, onto warpMap.
#ifdef GL_ES
precision highp float;
#endif
#define growth ps_uniforms_vec4[0].x
#define mag ps_uniforms_vec4[0].y
#define center ps_uniforms_vec4[0].zw
uniform vec4 ps_uniforms_vec4[1];
uniform sampler2D warpMapSampler;
varying vec4 vTexCoord0;

void main()
{
    vec2 uv = vTexCoord0.xy;
    // Measured in screen proportions, so the ring is round on a 16:9 screen.
    vec2 offset = (uv - center) * vec2(16.0 / 9.0, 1.0);
    float dist = length(offset);
    float ring = 1.0 - clamp(abs(dist - growth) / 0.04, 0.0, 1.0);
    vec2 direction = dist > 0.0 ? offset / dist : vec2(0.0);
    vec2 previous = texture2D(warpMapSampler, uv).xy;
    gl_FragColor = vec4(previous + direction * ring * mag * 0.03, 0.0, 1.0);
}
